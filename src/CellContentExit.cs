using UnityEngine;

/// <summary>
/// The exit card. It is locked when the field is generated; a key, the quest item or the unlock
/// action opens it. A short click on an unlocked exit leads to the next floor, and a drag longer
/// than 0.3 s only shows the tooltip.
/// </summary>
public class CellContentExit : MonoBehaviour
{
    public CellsManager cellsManager;
    public bool isLocked = true;
    public Sprite spriteLocked;
    public Sprite spriteUnlocked;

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
    /// A locked exit ignores the click.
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

            if (!isLocked)
            {
                cellsManager.cursorManager.ResetCursor();
                // The next field resets every cell, this one included.
                cellsManager.GenerateNextLevelCellsField();
                cellsManager.UpdateAdventureUI();
            }
        }
    }

    /// <summary>
    /// Called by the field generator when the exit is placed.
    /// </summary>
    public void Lock()
    {
        isLocked = true;
        this.GetComponent<SpriteRenderer>().sprite = spriteLocked;
    }

    public void Unlock()
    {
        isLocked = false;
        this.GetComponent<SpriteRenderer>().sprite = spriteUnlocked;
    }
}
