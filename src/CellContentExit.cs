using UnityEngine;

/// <summary>
/// The exit card. It is locked when the field is generated; a key, the quest item or the unlock
/// action opens it. A short click on an unlocked exit leads to the next floor.
/// </summary>
public class CellContentExit : MonoBehaviour
{
    public CellsManager cellsManager;
    public bool isLocked = true;
    public Sprite spriteLocked;
    public Sprite spriteUnlocked;

    /// <summary>
    /// A locked exit ignores the click, and so does a release after a press longer than 0.3 s.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (!isLocked && cellsManager.dragTime <= 0.3f)
        {
            cellsManager.cursorManager.ResetCursor();
            // The next field resets every cell, this one included.
            cellsManager.GenerateNextLevelCellsField();
            cellsManager.UpdateAdventureUI();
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
