/*
 * Represents a mana pickup card. GenerateManaAmount rolls 1, 2 or 3 mana with a luck bonus. A
 * short click restores that mana and then lets each open spoiled-mana area effect hurt the player
 * by the same amount. After that the cell is emptied and the card hidden.
 */
using UnityEngine;
using TMPro;

public class CellContentMana : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public Sprite[] manaSprites;
    public int manaAmount;
    public TextMeshProUGUI textManaAmount;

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
            IncrementMana(manaAmount);

            // Each open area effect that is both PermanentWhileAreaIsOpen and SpoiledMana deals
            // manaAmount HP of damage and calls Lose. Two such areas with a 3-mana pickup
            // therefore cost 6 HP. The mana is already restored before any of this damage.
            for (int i = 0; i < cellsManager.allCells.Length; i++)
            {
                if (cellsManager.allCells[i].isOpen == true)
                {
                    if (cellsManager.allCells[i].cellContentType == Cell.contentType.AreaEffect)
                    {
                        if (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.PermanentWhileAreaIsOpen)
                        {
                            if (cellsManager.allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.SpoiledMana)
                            {
                                cellsManager.DecrementPlayerHP(manaAmount);
                                cellsManager.Lose();
                            }
                                
                        }
                    }
                }
            }

            // The VFX plays at the card's position before it is hidden. The collider is then
            // disabled so that no further click reaches the spent card.
            cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 51);
            this.GetComponent<BoxCollider2D>().enabled = false;
            parentCell.TransformCellToEmpty();
            UpdateAdventureUI();
            this.gameObject.SetActive(false);
        }
    }

    public void GenerateManaAmount(int chance1, int chance2)
    {
        // Same tiering as the gem card: 0–99 plus half of playerLuck. Below chance1 gives 1, below
        // chance2 gives 2, and anything higher gives 3. With luck 15 the bonus is (int)7.5 = 7.
        int randomNumber = UnityEngine.Random.Range(0, 100) + (int)(cellsManager.playerLuck * 0.5f);

        if (0 <= randomNumber && randomNumber < chance1)
        {
            this.GetComponent<SpriteRenderer>().sprite = manaSprites[0];
            manaAmount = 1;
        }
        else if (chance1 <= randomNumber && randomNumber < chance2)
        {
            this.GetComponent<SpriteRenderer>().sprite = manaSprites[1];
            manaAmount = 2;
        }
        else if (chance2 <= randomNumber)
        {
            this.GetComponent<SpriteRenderer>().sprite = manaSprites[2];
            manaAmount = 3;
        }

        textManaAmount.text = "+" + manaAmount.ToString();
    }

    public void IncrementMana(int amount)
    {
        cellsManager.RestorePlayerMP(amount);
    }

    public void UpdateAdventureUI()
    {
        cellsManager.UpdateAdventureUI();
    }
}
