/*
 * Settings popup without the language flag or new-game option. Start loads the GameManager's music
 * and effects volumes into the sliders and localized labels, slider callbacks write changes back
 * to GameManager, and ExitGame saves before quitting. It also toggles the settingsLiteButton
 * object, which the tutorial tooltip hides while it covers the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization;

public class SettingsPopupLite : MonoBehaviour
{
    //GameManager
    public GameManager gameManager;
    //SoundManager
    public SoundManager soundManager;
    //Text Mesh Pro
    public TextMeshProUGUI textMusicVolume;
    public TextMeshProUGUI textEffectsVolume;
    //Sliders
    public Slider sliderMusic;
    public Slider sliderEffects;
    //Lite button
    public GameObject settingsLiteButton;

    // Start is called before the first frame update
    void Start()
    {
        LocalizeSettings();
    }

    public void LocalizeSettings()
    {
        InitiateMusicVolume(gameManager.volumeMusic);
        InitiateEffectsVolume(gameManager.volumeEffects);
    }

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

    public void UpdateMusicVolumeText(float value)
    {
        textMusicVolume.text = LocalizationManager.Localize("settings_volume_music", value);
        // Only the in-memory value changes; it persists once SaveData runs.
        gameManager.volumeMusic = value;
    }

    public void UpdateEffectsVolumeText(float value)
    {
        textEffectsVolume.text = LocalizationManager.Localize("settings_volume_sfx", value);
        gameManager.volumeEffects = value;
    }

    public void ExitGame()
    {
        gameManager.SaveData();
        Application.Quit();
    }

    /// <summary>
    /// Deactivating the whole button object keeps it from being clicked until ShowSettingsButton
    /// runs.
    /// </summary>
    public void HideSettingsButton()
    {
        settingsLiteButton.SetActive(false);
    }

    public void ShowSettingsButton()
    {
        settingsLiteButton.SetActive(true);
    }
}
