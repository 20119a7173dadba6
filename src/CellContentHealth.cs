/*
 * Represents a health pickup card. GenerateHealthAmount rolls a luck-adjusted tier and amount. A
 * short click sends that amount to RestorePlayerHP, calls Lose, empties the parent cell and hides
 * the card. For player class 5 the amount is stored as a negative number, so the same pickup path
 * passes a negative value.
 */
using UnityEngine;
using TMPro;

public class CellContentHealth : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public Sprite[] healthSprites;
    public int healthAmount;
    public TextMeshProUGUI textHealthAmount;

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
            IncrementHealth(healthAmount);
            this.GetComponent<BoxCollider2D>().enabled = false;
            parentCell.TransformCellToEmpty();
            UpdateAdventureUI();
            cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 52);
            this.gameObject.SetActive(false);
        }
    }

    public void GenerateHealthAmount(int chance1, int chance2)
    {
        // Uses the same roll as the other pickups: 0–99 plus half of playerLuck, truncated, then
        // compared against chance1 and chance2.
        int randomNumber = UnityEngine.Random.Range(0, 100) + (int)(cellsManager.playerLuck * 0.5f);

        if (0 <= randomNumber && randomNumber < chance1)
        {
            this.GetComponent<SpriteRenderer>().sprite = healthSprites[0];
            healthAmount = 1;
        }
        else if (chance1 <= randomNumber && randomNumber < chance2)
        {
            this.GetComponent<SpriteRenderer>().sprite = healthSprites[1];
            // The int overload of Random.Range excludes its upper bound, so this tier gives 5–10
            // and the top tier gives 15–25. The lowest tier is fixed at 1.
            healthAmount = UnityEngine.Random.Range(5, 11);
        }
        else if (chance2 <= randomNumber)
        {
            this.GetComponent<SpriteRenderer>().sprite = healthSprites[2];
            healthAmount = UnityEngine.Random.Range(15, 26);
        }

        textHealthAmount.text = "+" + healthAmount.ToString();
        textHealthAmount.color = new Color32(251, 243, 217, 255);

        // Class 5 flips the sign after the label is set, then rewrites the label without the plus
        // sign and in red. A rolled 7 shows as -7 and is stored as -7.
        if (cellsManager.gameManager.playerClassId == 5)
        {
            healthAmount = -1 * healthAmount;
            textHealthAmount.text = healthAmount.ToString();
            textHealthAmount.color = new Color32(255, 24, 0, 255);
        }
    }

    public void IncrementHealth(int amount)
    {
        // Lose runs right after the HP change, so that change, negative or not, is already applied
        // when Lose is called.
        cellsManager.RestorePlayerHP(amount, 3, 28, 0);
        cellsManager.Lose();
    }

    public void UpdateAdventureUI()
    {
        cellsManager.UpdateAdventureUI();
    }
}
