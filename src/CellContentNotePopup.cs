/*
 * Closes the note popup and brings back the core UI, settings button and retreat button that
 * CellContentNote.Prime hid.
 */
using UnityEngine;

public class CellContentNotePopup : MonoBehaviour
{
    public GameManager gameManager;

    public void CloseNotePopup()
    {
        this.gameObject.SetActive(false);
        gameManager.UICore.SetActive(true);

        gameManager.cellsManager.settingsPopupLite.ShowSettingsButton();
        gameManager.cellsManager.retreatPopup.ShowRetreatButton();
    }
}
