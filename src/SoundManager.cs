using UnityEngine;

/// <summary>
/// Plays the sound effects every card asks for by id, and the music theme of the current quest
/// tier. Both follow the volumes kept in GameManager.
/// </summary>
public class SoundManager : MonoBehaviour
{
    //GameManager
    public GameManager gameManager;

    [Header("Sound effects: index = id used by the cards.")]
    public AudioSource sfxSource;
    public AudioClip[] sfxClips;

    [Header("Music: index = quest tier - 1.")]
    public AudioSource musicSource;
    public AudioClip[] musicThemes;

    /// <summary>
    /// The music volume follows the settings slider every frame.
    /// </summary>
    void Update()
    {
        musicSource.volume = gameManager.volumeMusic;
    }

    /// <summary>
    /// Plays clip id once at the effects volume. Several calls overlap rather than cut each other.
    /// </summary>
    public void PlaySFX(int id)
    {
        sfxSource.PlayOneShot(sfxClips[id], gameManager.volumeEffects);
    }

    /// <summary>
    /// Loops the theme of the given tier (1 to 4), replacing whatever music was playing.
    /// </summary>
    public void PlayMusicTheme(int tier)
    {
        musicSource.clip = musicThemes[tier - 1];
        musicSource.loop = true;
        musicSource.volume = gameManager.volumeMusic;
        musicSource.Play();
    }
}
