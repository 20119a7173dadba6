/*
 * Represents a gem pickup card. GenerateGemsAmount rolls a luck-adjusted tier of 1, 2 or 3 gems
 * and sets the sprite and label. A short click adds the gems through GameManager, records them in
 * the run summary, empties the parent cell and hides the card.
 */
using UnityEngine;
using TMPro;

public class CellContentGems : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public GameManager gameManager;
    public Sprite[] gemsSprites;
    public int gemsAmount;
    public TextMeshProUGUI textGemsAmount;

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

    /// <summary>
    /// A release after more than 0.3 s of drag counts as a drag and only hides the tooltip. On a
    /// click, the collider is disabled before the cell is emptied so the spent card takes no more
    /// clicks, and the VFX plays before the object is deactivated.
    /// </summary>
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
            IncrementGems(gemsAmount);
            this.GetComponent<BoxCollider2D>().enabled = false;
            parentCell.TransformCellToEmpty();
            UpdateAdventureUI();
            UpdateSummaryInfo(gemsAmount);
            cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 50);
            this.gameObject.SetActive(false);
        }
    }

    public void GenerateGemsAmount(int chance1, int chance2)
    {
        // The roll is 0–99 plus half of playerLuck, truncated to an int. With chance1 60, chance2
        // 90 and luck 20, a roll of 55 becomes 65 and gives 2 gems. A negative total matches no
        // branch and leaves the sprite and amount as they were.
        int randomNumber = UnityEngine.Random.Range(0, 100) + (int)(cellsManager.playerLuck * 0.5f);

        if (0 <= randomNumber && randomNumber < chance1)
        {
            this.GetComponent<SpriteRenderer>().sprite = gemsSprites[0];
            gemsAmount = 1;
        }
        else if (chance1 <= randomNumber && randomNumber < chance2)
        {
            this.GetComponent<SpriteRenderer>().sprite = gemsSprites[1];
            gemsAmount = 2;
        }
        else if (chance2 <= randomNumber)
        {
            this.GetComponent<SpriteRenderer>().sprite = gemsSprites[2];
            gemsAmount = 3;
        }

        textGemsAmount.text = "+" + gemsAmount.ToString();
    }

    public void IncrementGems(int amount)
    {
        gameManager.IncrementGems(amount);
    }

    public void UpdateAdventureUI()
    {
        cellsManager.UpdateAdventureUI();
    }

    public void UpdateSummaryInfo(int gemsAmount)
    {
        cellsManager.summaryGemsCollected = cellsManager.summaryGemsCollected + gemsAmount;
    }
}
