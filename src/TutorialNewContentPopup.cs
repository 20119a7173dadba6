using UnityEngine;
using DG.Tweening;
using TMPro;
using Assets.SimpleLocalization;

/// <summary>
/// One-time popups for content unlocked by quests. Index 0 to 3 must mean the same entry in
/// questStatus, newContentPopupShown, both sprite arrays and the key array.
/// </summary>
public class TutorialNewContentPopup : MonoBehaviour
{
    //GameManager
    public GameManager gameManager;
    //Card class.
    public SpriteRenderer spriteRendererCardClass;
    //Card shirt.
    public SpriteRenderer spriteRendererCardTerritory;
    //Text.
    public TextMeshProUGUI textClassDescription;
    //Sprites Class.
    public Sprite[] spritesCardClass;
    //Sprites Shirts.
    public Sprite[] spritesCardShirts;
    //Localization Keys.
    public string[] textsClassDescriptionLocalizationKey;

    //Checks the status of each quest and shows the content it unlocks once, if not shown yet.
    public void ShowNewContentPopup()
    {
        // A questStatus above 1 counts as unlocked. The saved 0/1 flag keeps each popup from
        // showing again in later sessions. If several entries qualify in one call, only the first
        // is shown and marked; the next call shows the next one.
        if (gameManager.questStatus[0] > 1 && gameManager.newContentPopupShown[0] == 0)
        {
            OpenPopup();
            Prime(0);
            //We mark the content as shown and save data.
            gameManager.newContentPopupShown[0] = 1;
            gameManager.SaveData();
        }
        else if (gameManager.questStatus[1] > 1 && gameManager.newContentPopupShown[1] == 0)
        {
            OpenPopup();
            Prime(1);
            //We mark the content as shown and save data.
            gameManager.newContentPopupShown[1] = 1;
            gameManager.SaveData();
        }
        else if (gameManager.questStatus[2] > 1 && gameManager.newContentPopupShown[2] == 0)
        {
            OpenPopup();
            Prime(2);
            //We mark the content as shown and save data.
            gameManager.newContentPopupShown[2] = 1;
            gameManager.SaveData();
        }
        else if (gameManager.questStatus[3] > 1 && gameManager.newContentPopupShown[3] == 0)
        {
            OpenPopup();
            Prime(3);
            //We mark the content as shown and save data.
            gameManager.newContentPopupShown[3] = 1;
            gameManager.SaveData();
        }

    }

    public void OpenPopup()
    {
        // Needs OpenCloseUIPopups on this same GameObject.
        GetComponent<OpenCloseUIPopups>().OpenCloseUIPopup();
    }

    /// <summary>
    /// id indexes three arrays, so each needs an entry at every quest index used.
    /// </summary>
    public void Prime(int id)
    {
        spriteRendererCardClass.sprite = spritesCardClass[id];
        spriteRendererCardTerritory.sprite = spritesCardShirts[id];
        //For now pulling direct localization strings from Localizer.
        textClassDescription.text = LocalizationManager.Localize(textsClassDescriptionLocalizationKey[id]);
    }
}
