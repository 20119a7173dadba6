using UnityEngine;
using DG.Tweening;

/// <summary>
/// A quest item that unlocks an open exit the same way a key does, unless an open key-blocking area
/// effect still has charges left, and also completes the optional quest of tier questItemTier.
/// </summary>
public class CellContentQuestItem : MonoBehaviour
{
    public int questItemTier;

    public Cell parentCell;
    public Cell[] allCells;
    public GameManager gameManager;
    public CellsManager cellsManager;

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
            TryToUseQuestItem();
        }
    }

    /// <summary>
    /// Uses the same rules as CellContentKey.TryToUseKey: a charged key-blocking area blocks it, an
    /// open exit is unlocked, and a closed exit shows the key hint. The blocking area is looked for
    /// first, and the exit scan runs once.
    /// </summary>
    public void TryToUseQuestItem()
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
            for (int j = 0; j < allCells.Length; j++)
            {
                if (allCells[j].isOpen == true)
                {
                    if (allCells[j].cellContentType == Cell.contentType.Exit)
                    {
                        cellsManager.soundManager.PlaySFX(17);
                        cellsManager.vfxManager.StopCertainOneShotVFX(47);
                        cellsManager.cursorManager.ResetCursor();
                        cellsManager.ShowArtifactFade();
                        allCells[j].cellContentExit.GetComponent<CellContentExit>().Unlock();
                        // Quest progress is updated only when an open exit is actually
                        // unlocked.
                        gameManager.UpdateOptionalQuestsStatus(questItemTier);
                        cellsManager.UpdateAdventureUI();
                        cellsManager.vfxManager.PlayOneShotVFX(this.transform.position, 54);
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
    /// Same shake as the key card. The card must rest at local position zero.
    /// </summary>
    public void PlayCardShakeAnimation()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(gameObject.transform.DOShakePosition(0.1f, .05f, 10, 90, false, true));
        sequence.Append(gameObject.transform.DOLocalMove(new Vector3(0, 0, 0), 1f));
    }
}
