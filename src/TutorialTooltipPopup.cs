using UnityEngine;
using DG.Tweening;

/// <summary>
/// One-time tutorial overlay. The saved isTutorialTooltipsFinished flag keeps it from reappearing.
/// </summary>
public class TutorialTooltipPopup : MonoBehaviour
{
    public GameManager gameManager;
    public SpriteRenderer tutorialSpriteRenderer1;
    public SpriteRenderer tutorialSpriteRenderer2;
    public Sprite[] tutorialSprites1;
    public Sprite[] tutorialSprites2;

    //Called from cell contents in standard cell if it's the only tooltip that haven't ever been shown to the player.
    public void Prime()
    {
        //If the tutorial hasn't been finished, show it.
        if (!gameManager.isTutorialTooltipsFinished)
        {
            //Hide core UI.
            gameManager.UICore.SetActive(false);
            //ENABLE TOOLTIP POPUP!
            gameObject.SetActive(true);

            //Hide settings button.
            gameManager.cellsManager.settingsPopupLite.HideSettingsButton();
            //Hide Retreat button
            gameManager.cellsManager.retreatPopup.HideRetreatButton();

            //Selecting the correct image for the current localization.
            if (gameManager.localizationLanguage == "Russian")
            {
                // Index 1 holds the Russian artwork and every other language uses index 0, so both
                // arrays need two entries.
                tutorialSpriteRenderer1.sprite = tutorialSprites1[1];
                tutorialSpriteRenderer2.sprite = tutorialSprites2[1];
            }
            else
            {
                tutorialSpriteRenderer1.sprite = tutorialSprites1[0];
                tutorialSpriteRenderer2.sprite = tutorialSprites2[0];
            }

            //Mark as finished, save data.
            gameManager.isTutorialTooltipsFinished = true;
            // The flag is set and saved when the popup opens, so quitting before closing it still
            // counts as shown.
            gameManager.SaveData();
        }
    }

    /// <summary>
    /// Undoes what Prime hid. It leaves isTutorialTooltipsFinished untouched.
    /// </summary>
    public void CloseTutorialPopup()
    {
        //Close itself.
        gameObject.SetActive(false);
        //Show UI overlay.
        gameManager.UICore.SetActive(true);
        //Show settings and quit buttons again.
        gameManager.cellsManager.settingsPopupLite.ShowSettingsButton();
        gameManager.cellsManager.retreatPopup.ShowRetreatButton();
    }
}
