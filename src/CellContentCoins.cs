using UnityEngine;
using TMPro;

/// <summary>
/// A coin pickup. A short click collects it, and a drag longer than 0.3 s only shows the tooltip.
/// </summary>
public class CellContentCoins : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public GameManager gameManager;
    public Sprite[] coinsSprites;
    public int coinsAmount;
    public TextMeshProUGUI textCoinsAmount;

    [Multiline]
    public string contentDescription;
    public string tooltipHeader;

    private void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    private void OnMouseDrag()
    {
        cellsManager.ShowTooltip(tooltipHeader, contentDescription, this.transform.position);
    }

    private void OnMouseUpAsButton()
    {
        if (cellsManager.dragTime > 0.3f)
        {
            cellsManager.HideTooltip();
        }
        else
        {
            cellsManager.HideTooltip();
            cellsManager.cursorManager.ResetCursor();
            IncrementCoins(coinsAmount);
            // The collider is disabled before the cell is emptied, so a second click cannot
            // collect the same coins again.
            this.GetComponent<BoxCollider2D>().enabled = false;
            parentCell.TransformCellToEmpty();
            UpdateAdventureUI();
            UpdateSummaryInfo(coinsAmount);
            cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 49);
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same luck-shifted roll as gems. The tiers are 1..5, 5..15 or 15..30 coins, since
    /// Random.Range excludes its upper integer bound. The caller must keep chance1 no greater than
    /// chance2.
    /// </summary>
    public void GenerateCoinsAmount(int chance1, int chance2)
    {
        int randomNumber = UnityEngine.Random.Range(0, 100) + (int)(cellsManager.playerLuck * 0.5f);

        if (0 <= randomNumber && randomNumber < chance1)
        {
            this.GetComponent<SpriteRenderer>().sprite = coinsSprites[0];
            coinsAmount = UnityEngine.Random.Range(1, 6);
        }
        else if (chance1 <= randomNumber && randomNumber < chance2)
        {
            this.GetComponent<SpriteRenderer>().sprite = coinsSprites[1];
            coinsAmount = UnityEngine.Random.Range(5, 16);
        }
        else if (chance2 <= randomNumber)
        {
            this.GetComponent<SpriteRenderer>().sprite = coinsSprites[2];
            coinsAmount = UnityEngine.Random.Range(15, 31);
        }

        textCoinsAmount.text = "+" + coinsAmount.ToString();
    }

    public void IncrementCoins(int amount)
    {
        gameManager.IncrementCoins(amount);
    }

    public void UpdateAdventureUI()
    {
        cellsManager.UpdateAdventureUI();
    }

    public void UpdateSummaryInfo(int coinsAmount)
    {
        cellsManager.summaryCoinsCollected = cellsManager.summaryCoinsCollected + coinsAmount;
    }
}
