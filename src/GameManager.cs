using UnityEngine;
using System.IO;
using Assets.SimpleLocalization;

/// <summary>
/// Holds the player's stats and progress between runs, saves them to playerData.save and shows
/// the quest nodes on the map from questStatus. Every per-tier array is indexed by tier - 1.
/// </summary>
public class GameManager : MonoBehaviour
{
    [Header("Main references: set up in inspector.")]
    public CellsManager cellsManager;
    public GameObject UICore;

    [Header("Player stats: copied into the cells manager when a run starts.")]
    public int playerClassId;
    public string playerName;
    public int playerHP;
    public int playerHPRecovery;
    public int playerEvasion;
    public int playerATKMin;
    public int playerATKMax;
    public int playerCriticalChance;
    public int playerCriticalDamage;
    public int playerMana;
    public int playerSpellpower;
    public int playerLuck;

    [Header("Player wealth.")]
    public int playerCoins;
    public int playerGems;
    public int playerExperience;

    [Header("Quests: index is tier - 1.")]
    // 0 locked, 1 open, 2 main quest done, 3 main and optional quests done.
    public int[] questStatus = new int[4];
    public int[] newContentPopupShown = new int[4];
    public int[] adventureRunsCount = new int[4];
    public int[] adventureBestFloor = new int[4];
    public int[] adventureBestScore = new int[4];

    [Header("Settings.")]
    public bool isTutorialTooltipsFinished;
    public string localizationLanguage = "English";
    public float volumeMusic = 1f;
    public float volumeEffects = 1f;

    /// <summary>
    /// True while a run has been started and not yet ended, so starting it again does not count
    /// as a new run.
    /// </summary>
    public bool isAdventurePending;

    [Header("Map: set up in inspector, index is tier - 1.")]
    public AdventureStarter[] adventureStarters;
    public TutorialNewContentPopup tutorialNewContentPopup;

    /// <summary>
    /// Loading in Awake puts the saved language in place before any Start localizes its texts.
    /// </summary>
    void Awake()
    {
        LoadData();
        LocalizationManager.Language = localizationLanguage;
    }

    void Start()
    {
        ShowMap();

        tutorialNewContentPopup.ShowNewContentPopup();
    }

    /// <summary>
    /// Gives each quest node its saved progress and shows it by its quest status.
    /// </summary>
    private void ShowMap()
    {
        for (int i = 0; i < adventureStarters.Length; i++)
        {
            adventureStarters[i].runsCount = adventureRunsCount[i];
            adventureStarters[i].bestFloor = adventureBestFloor[i];
            adventureStarters[i].bestScore = adventureBestScore[i];

            if (questStatus[i] == 0)
            {
                adventureStarters[i].HideQuest();
            }

            if (questStatus[i] == 1)
            {
                adventureStarters[i].StartQuest();
            }

            if (questStatus[i] == 2)
            {
                adventureStarters[i].StartQuest();
                adventureStarters[i].CompleteMainQuest();
            }

            if (questStatus[i] == 3)
            {
                adventureStarters[i].StartQuest();
                adventureStarters[i].CompleteMainQuest();
                adventureStarters[i].CompleteOptionalQuest();
            }
        }
    }

    /// <summary>
    /// Counts a new run of the tier, marks the adventure as pending, saves and updates the journal.
    /// </summary>
    public void IncrementAdventureRunsCounter(int tier)
    {
        adventureRunsCount[tier - 1] = adventureRunsCount[tier - 1] + 1;
        isAdventurePending = true;
        SaveData();

        adventureStarters[tier - 1].runsCount = adventureRunsCount[tier - 1];
        adventureStarters[tier - 1].UpdateUITexts();
    }

    public void IncrementCoins(int amount)
    {
        playerCoins = playerCoins + amount;
    }

    public void IncrementGems(int amount)
    {
        playerGems = playerGems + amount;
    }

    public void IncrementExp(int amount)
    {
        playerExperience = playerExperience + amount;
    }

    /// <summary>
    /// Called when the quest item is used. Only a tier whose main quest is done (status 2) moves
    /// on to 3.
    /// </summary>
    public void UpdateOptionalQuestsStatus(int tier)
    {
        if (questStatus[tier - 1] == 2)
        {
            questStatus[tier - 1] = 3;
        }

        SaveData();
        ShowMap();
    }

    /// <summary>
    /// Called when the boss falls. An open tier (status 1) moves on to 2, and a locked next tier,
    /// if there is one, opens.
    /// </summary>
    public void UpdateMainQuestsStatus(int tier)
    {
        if (questStatus[tier - 1] == 1)
        {
            questStatus[tier - 1] = 2;
        }

        if (tier < questStatus.Length && questStatus[tier] == 0)
        {
            questStatus[tier] = 1;
        }

        SaveData();
        ShowMap();
    }

    // Save data
    public void SaveData()
    {
        PlayerData data = new PlayerData();
        data.coinsSaveData = playerCoins;
        data.gemsSaveData = playerGems;
        data.experienceSaveData = playerExperience;
        data.questStatusSaveData = questStatus;
        data.newContentPopupShownSaveData = newContentPopupShown;
        data.adventureRunsCountSaveData = adventureRunsCount;
        data.adventureBestFloorSaveData = adventureBestFloor;
        data.adventureBestScoreSaveData = adventureBestScore;
        data.isTutorialTooltipsFinishedSaveData = isTutorialTooltipsFinished;
        data.localizationLanguageSaveData = localizationLanguage;
        data.volumeMusicSaveData = volumeMusic;
        data.volumeEffectsSaveData = volumeEffects;
        data.isAdventurePendingSaveData = isAdventurePending;
        data.playerClassIdSaveData = playerClassId;

        File.WriteAllText(Application.persistentDataPath + "/playerData.save", JsonUtility.ToJson(data));
    }

    // Load data
    public void LoadData()
    {
        // With no save file, or an unreadable one, the inspector values are kept.
        if (File.Exists(Application.persistentDataPath + "/playerData.save"))
        {
            try
            {
                PlayerData data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Application.persistentDataPath + "/playerData.save"));

                if (data != null)
                {
                    playerCoins = data.coinsSaveData;
                    playerGems = data.gemsSaveData;
                    playerExperience = data.experienceSaveData;
                    questStatus = data.questStatusSaveData;
                    newContentPopupShown = data.newContentPopupShownSaveData;
                    adventureRunsCount = data.adventureRunsCountSaveData;
                    adventureBestFloor = data.adventureBestFloorSaveData;
                    adventureBestScore = data.adventureBestScoreSaveData;
                    isTutorialTooltipsFinished = data.isTutorialTooltipsFinishedSaveData;
                    localizationLanguage = data.localizationLanguageSaveData;
                    volumeMusic = data.volumeMusicSaveData;
                    volumeEffects = data.volumeEffectsSaveData;
                    isAdventurePending = data.isAdventurePendingSaveData;
                    playerClassId = data.playerClassIdSaveData;
                }
            }
            catch (System.ArgumentException)
            {
            }
        }
    }
}


[System.Serializable]
class PlayerData
{
    public int coinsSaveData;
    public int gemsSaveData;
    public int experienceSaveData;
    public int[] questStatusSaveData;
    public int[] newContentPopupShownSaveData;
    public int[] adventureRunsCountSaveData;
    public int[] adventureBestFloorSaveData;
    public int[] adventureBestScoreSaveData;
    public bool isTutorialTooltipsFinishedSaveData;
    public string localizationLanguageSaveData;
    public float volumeMusicSaveData;
    public float volumeEffectsSaveData;
    public bool isAdventurePendingSaveData;
    public int playerClassIdSaveData;
}
