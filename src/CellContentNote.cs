/*
 * Represents a note card. A short click opens the note popup with the localized name, text and
 * reward, and hides the core UI and the settings and retreat buttons. It grants the experience at
 * once and removes the card from the board. CellContentNotePopup.CloseNotePopup restores what
 * Prime hid.
 */
using UnityEngine;
using Assets.SimpleLocalization;
using TMPro;

public class CellContentNote : MonoBehaviour
{
    /// <summary>
    /// noteName and noteDescription are used as localization keys, because Prime passes both
    /// through LocalizationManager before display.
    /// </summary>
    public string noteName;
    [Multiline]
    public string noteDescription;
    public int rewardExperienceValue;
    public GameManager gameManager;
    public CellsManager cellsManager;
    public GameObject adventureNotePopup;
    public Cell parentCell;
    public TextMeshProUGUI textNoteName;
    public TextMeshProUGUI textNoteDescription;
    public TextMeshProUGUI textNoteReward;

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
            Prime();
            GrantReward();
            RemoveCellContentEvent();
        }
    }

    public void Prime()
    {
        cellsManager.settingsPopupLite.HideSettingsButton();
        gameManager.cellsManager.retreatPopup.HideRetreatButton();
        cellsManager.soundManager.PlaySFX(17);
        adventureNotePopup.SetActive(true);
        gameManager.UICore.SetActive(false);
        textNoteName.text = LocalizationManager.Localize(noteName);
        textNoteDescription.text = LocalizationManager.Localize(noteDescription);
        // Turns literal backslash-n pairs in the localized text into real line breaks.
        textNoteDescription.text = textNoteDescription.text.Replace("\\n", "\n");
        // The reward line is a localized template filled in with rewardExperienceValue.
        textNoteReward.text = LocalizationManager.Localize("common_reward_experience", rewardExperienceValue.ToString());
    }

    /// <summary>
    /// Experience is granted while the popup is still open. The summary total rises by the same
    /// amount, and three task counters each advance by 1.
    /// </summary>
    public void GrantReward()
    {
        gameManager.IncrementExp(rewardExperienceValue);
        cellsManager.UpdateAdventureUI();

        cellsManager.summaryEXPGained = cellsManager.summaryEXPGained + rewardExperienceValue;

        cellsManager.tasksManager.IncrementTaskProgress(38, 1);
        cellsManager.tasksManager.IncrementTaskProgress(39, 1);
        cellsManager.tasksManager.IncrementTaskProgress(40, 1);
    }

    public void RemoveCellContentEvent()
    {
        // The collider is disabled before the cell is emptied, so the spent note takes no further
        // clicks.
        this.GetComponent<BoxCollider2D>().enabled = false;
        parentCell.TransformCellToEmpty();
        this.gameObject.SetActive(false);
    }
}
