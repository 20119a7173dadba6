/*
 * Represents a key card that tries to unlock the exit through CellContentExit.Unlock on a short
 * click. The key is refused while any open key-type area effect still has charges, and a closed
 * exit only gets a hint. An open exit is unlocked, after which the parent cell is emptied and the
 * key hidden. allCells must hold the board's cells, because both scans walk it.
 */
using UnityEngine;
using DG.Tweening;

public class CellContentKey : MonoBehaviour
{
    public Cell parentCell;
    public CellsManager cellsManager;
    public Cell[] allCells;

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
    /// Releases under 0.3 s of drag try the key, and longer drags only hide the tooltip.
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
            TryToUseKey();
        }
    }

    /// <summary>
    /// First looks for an open key-blocking area effect that still has charges. If there is one, the
    /// key is refused once. Otherwise every cell is scanned once for the exit.
    /// </summary>
    public void TryToUseKey()
    {
        bool isKeyBlocked = false;
        for (int i = 0; i < allCells.Length; i++)
        {
            if (allCells[i].isOpen == true)
            {
                if (allCells[i].cellContentType == Cell.contentType.AreaEffect)
                {
                    // and check if subType area effect = key
                    if (allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaType == CellContentAreaEffect.Type.UntilAllCardsOpen && allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().areaSubtype == CellContentAreaEffect.Subtype.Key && allCells[i].cellContentAreaEffect.GetComponent<CellContentAreaEffect>().counterValueCurrent > 0 && !isKeyBlocked)
                    {
                        // The !isKeyBlocked term in the condition lets only the first qualifying
                        // area give the refusal text, sound and shake, even when several qualify.
                        isKeyBlocked = true;
                        cellsManager.ShowCombatText(Assets.SimpleLocalization.LocalizationManager.Localize("gameplay_spell_blocked"), this.transform.position + new Vector3(0f, .5f, 0f), new Color32(251, 243, 217, 255));
                        cellsManager.soundManager.PlaySFX(32);
                        PlayCardShakeAnimation();
                    }
                }
            }
        }

        if (!isKeyBlocked)
        {
            // Only exit cells are acted on. An open exit is unlocked and the key consumed. A
            // closed exit gets the key hint and the shake, and the key stays. Other cell types are
            // passed over.
            for (int j = 0; j < allCells.Length; j++)
            {
                if (allCells[j].isOpen == true)
                {
                    if (allCells[j].cellContentType == Cell.contentType.Exit)
                    {
                        cellsManager.soundManager.PlaySFX(33);
                        cellsManager.vfxManager.StopCertainOneShotVFX(12);
                        cellsManager.cursorManager.ResetCursor();
                        allCells[j].cellContentExit.GetComponent<CellContentExit>().Unlock();
                        cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 53);
                        parentCell.TransformCellToEmpty();
                        this.gameObject.SetActive(false);
                    }

                }
                else
                {
                    if (allCells[j].cellContentType == Cell.contentType.Exit)
                    {
                        cellsManager.ShowCombatText(Assets.SimpleLocalization.LocalizationManager.Localize("combat_text_key"), this.transform.position + new Vector3(0f, .5f, 0f), new Color32(251, 243, 217, 255));
                        cellsManager.soundManager.PlaySFX(32);
                        PlayCardShakeAnimation();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shakes the card for 0.1 s with strength 0.05, vibrato 10 and randomness 90, fading out. It
    /// then tweens the local position back to zero over 1 s so the card settles where it started.
    /// </summary>
    public void PlayCardShakeAnimation()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(gameObject.transform.DOShakePosition(0.1f, .05f, 10, 90, false, true));
        sequence.Append(gameObject.transform.DOLocalMove(new Vector3(0, 0, 0), 1f));
    }
}
