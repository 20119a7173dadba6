/*
 * Drives the full settings popup. On Start it shows the flag sprite for the GameManager's language
 * and loads the stored music and effects volumes into the sliders and their localized labels.
 * Slider callbacks then update the labels and write each new volume back to GameManager, which
 * ExitGame saves before quitting. StartNewGame deletes the player's save files under the
 * persistent data path and loads the first scene.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Assets.SimpleLocalization;

public class SettingsPopup : MonoBehaviour
{
    //GameManager
    public GameManager gameManager;
    //SoundManager
    public SoundManager soundManager;
    //Sprites
    public Sprite[] languageSprites;
    //Text Mesh Pro
    public Image languageSpriteRenderer;
    public TextMeshProUGUI textMusicVolume;
    public TextMeshProUGUI textEffectsVolume;
    //Sliders
    public Slider sliderMusic;
    public Slider sliderEffects;

    // Start is called before the first frame update
    void Start()
    {
        LocalizeSettings();
    }

    public void LocalizeSettings()        
    {
        // The language string picks an index into languageSprites, so the array must be ordered
        // English, Russian, Chinese, Spanish, German, French; an unknown language leaves the
        // sprite unchanged.
        if (gameManager.localizationLanguage == "English")
        {
            languageSpriteRenderer.sprite = languageSprites[0];
        }
        if (gameManager.localizationLanguage == "Russian")
        {
            languageSpriteRenderer.sprite = languageSprites[1];
        }
        if (gameManager.localizationLanguage == "Chinese")
        {
            languageSpriteRenderer.sprite = languageSprites[2];
        }
        if (gameManager.localizationLanguage == "Spanish")
        {
            languageSpriteRenderer.sprite = languageSprites[3];
        }
        if (gameManager.localizationLanguage == "German")
        {
            languageSpriteRenderer.sprite = languageSprites[4];
        }
        if (gameManager.localizationLanguage == "French")
        {
            languageSpriteRenderer.sprite = languageSprites[5];
        }

        InitiateMusicVolume(gameManager.volumeMusic);
        InitiateEffectsVolume(gameManager.volumeEffects);
    }

    /// <summary>
    /// Sets both the slider and its label from a stored value without writing anything to
    /// GameManager.
    /// </summary>
    public void InitiateMusicVolume(float value)
    {
        sliderMusic.value = value;
        textMusicVolume.text = LocalizationManager.Localize("settings_volume_music", value);
    }
    public void InitiateEffectsVolume(float value)
    {
        sliderEffects.value = value;
        textEffectsVolume.text = LocalizationManager.Localize("settings_volume_sfx", value);
    }

    /// <summary>
    /// Updates the label and stores the value in GameManager; it reaches disk only when SaveData
    /// runs, as in ExitGame.
    /// </summary>
    public void UpdateMusicVolumeText(float value)
    {
        textMusicVolume.text = LocalizationManager.Localize("settings_volume_music", value);
        gameManager.volumeMusic = value;
    }

    public void UpdateEffectsVolumeText(float value)
    {
        textEffectsVolume.text = LocalizationManager.Localize("settings_volume_sfx", value);
        gameManager.volumeEffects = value;
    }

    public void ExitGame()
    {
        // Saving first keeps the volumes chosen with the sliders after the game quits.
        gameManager.SaveData();
        Application.Quit();
    }

    public void OpenPrivacyPolicyURL()
    {
        Application.OpenURL("https://www.studio.example/pp.html");
    }

    public void StartNewGame()
    {
        //Delete all the player data.
        if (File.Exists(Application.persistentDataPath + "/playerData.save"))
        {
            // Each of the seven save files is checked first, so a file that was never written is
            // simply skipped.
            File.Delete(Application.persistentDataPath + "/playerData.save");
        }
        if (File.Exists(Application.persistentDataPath + "/tasksData.save"))
        {
            File.Delete(Application.persistentDataPath + "/tasksData.save");
        }
        if (File.Exists(Application.persistentDataPath + "/playerChests.save"))
        {
            File.Delete(Application.persistentDataPath + "/playerChests.save");
        }
        if (File.Exists(Application.persistentDataPath + "/playerInventoryArmor.save"))
        {
            File.Delete(Application.persistentDataPath + "/playerInventoryArmor.save");
        }
        if (File.Exists(Application.persistentDataPath + "/playerInventoryHelmet.save"))
        {
            File.Delete(Application.persistentDataPath + "/playerInventoryHelmet.save");
        }
        if (File.Exists(Application.persistentDataPath + "/playerInventoryWeapon.save"))
        {
            File.Delete(Application.persistentDataPath + "/playerInventoryWeapon.save");
        }
        if (File.Exists(Application.persistentDataPath + "/difficultyData.save"))
        {
            File.Delete(Application.persistentDataPath + "/difficultyData.save");
        }

        // Unlike ExitGame, no SaveData call comes first, so the deleted files are not written back
        // before the scene at build index 0 loads.
        SceneManager.LoadScene(0);
    }
}
