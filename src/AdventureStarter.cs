/*
 * Shows one quest's journal page and map marker, and launches a run of that quest when its map
 * collider is clicked. Lore strings, sprites and gameplay settings are set in the inspector.
 * UpdateUITexts fills the journal with localized text, run statistics and a status taken from
 * gameManager.questStatus[tier - 1]. HideQuest, StartQuest, CompleteMainQuest and
 * CompleteOptionalQuest set the map marker and journal visuals for each quest state. A click first
 * copies this quest's settings and the GameManager's player stats into the CellsManager, then
 * builds the field through StartGame.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AdventureStarter : MonoBehaviour
{
    [Header("References to UI in journal: set up in inspector.")]
    public GameObject content;
    public TextMeshProUGUI textQuestHeader; 
    public TextMeshProUGUI textQuestDescription;
    public TextMeshProUGUI textQuest0Name;
    public TextMeshProUGUI textQuest0Status;
    public TextMeshProUGUI textQuest0Summary;
    public TextMeshProUGUI textQuest1Name;
    public TextMeshProUGUI textQuest1Status;
    public TextMeshProUGUI textQuest1Summary;
    public TextMeshProUGUI textQuestItemName;
    public TextMeshProUGUI textQuestItemEffect;
    public TextMeshProUGUI textTotalProgress;
    
    public SpriteRenderer spriteRendererQuestItemEffectIcon1;
    public SpriteRenderer spriteRendererQuestItemEffectIcon2;
    public SpriteRenderer spriteRendererQuestItemCard;

    public Slider questProgressBarSlider; 
    public SpriteRenderer quest0Highlight;
    public SpriteRenderer quest1Highlight;
    
    [Header("References to UI in map: set up in inspector.")]
    public CircleCollider2D mapQuestCollider;
    public GameObject mapQuestLock;
    public GameObject mapQuestStar0;
    public GameObject mapQuestStar0Full;
    public GameObject mapQuestStar1;
    public GameObject mapQuestStar1Full;
    public GameObject mapQuestPath;
    public GameObject mapQuestArtifact;
    
    [Header("Fill in lore info about quest here.")]
    [Multiline]
    public string questName;
    [Multiline]
    public string questDescription;

    public string quest0Name;
    public string quest1Name;
    public string quest0Summary;
    public string quest1Summary;
    public string stringArtifactName;
    [Multiline]
    public string stringArtifactEffect;
    
    public Sprite spriteQuestItemEffect1;
    public Sprite spriteQuestItemEffect2;
    public Sprite spriteQuestItemCard;
    
    [Header("Main references: set up in inspector.")]
    public CellsManager cellsManager;
    public GameManager gameManager;

    [Header("Fill in gameplay config info here.")]
    public int tier;
    /// <summary>
    /// Copied to cellsManager.currentFloor on every launch, so each run begins at this floor.
    /// </summary>
    public int startingFloor;
    public Sprite[] cellBottomSprite;
    public Sprite cellTopSprite;
    public Material[] cellTopMaterials;

    public CellContentEnemyScriptableObject[] contentEnemies1;
    public CellContentEnemyScriptableObject[] contentEnemies2;
    public CellContentEnemyScriptableObject[] contentEnemies3;
    public CellContentEventScriptableObject[] contentEvents;
    public CellContentTrapScriptableObject[] contentTraps;
    public CellContentNoteScriptableObject[] contentNotes;
    public CellContentShrineScriptableObject[] contentShrines;
    public InventoryItemSkillScriptableObject[] contentSkills;
    public CellContentAreaEffectScriptableObject[] contentAreaEffects;
    public CellContentActionScriptableObject[] contentActions;
    public CellContentActionScriptableObject[] contentActionsBossFloor;
    public CellContentFortuneScriptableObject[] contentFortunes;

    /// <summary>
    /// Also sets the journal progress bar maximum to bossFloor + 1.
    /// </summary>
    public int bossFloor;
    public int normalFloor;
    public int hardFloor;
    public CellContentEnemyScriptableObject bossReference;
    
    public int healthContentChance1;
    public int healthContentChance2;
    public int manaContentChance1;
    public int manaContentChance2;
    public int coinsContentChance1;
    public int coinsContentChance2;
    public int gemsContentChance1;
    public int gemsContentChance2;
    
    [Header("This data is picked from save files by game manager.")]
    public int bestFloor;
    public int bestScore;
    public int runsCount;

    /// <summary>
    /// Every journal reference must be assigned before this first refresh, or it throws a null
    /// reference.
    /// </summary>
    void Start()
    {
        UpdateUITexts();
    }

    public void UpdateUITexts()
    {
        textQuestHeader.text = LocalizationManager.Localize(questName);
        textQuestDescription.text = LocalizationManager.Localize(questDescription);
        textQuestDescription.text = textQuestDescription.text.Replace("\\n", "\n");
        
        textQuest0Name.text = LocalizationManager.Localize(quest0Name);
        textQuest1Name.text = LocalizationManager.Localize(quest1Name);
        
        textQuest0Summary.text = LocalizationManager.Localize(quest0Summary);
        textQuest1Summary.text = LocalizationManager.Localize(quest1Summary);
        
        // The rich-text colour tag is rendered by TextMeshPro, so the artifact name appears in
        // blue.
        textQuestItemName.text = "<color=#36b2ff>" + LocalizationManager.Localize(stringArtifactName) + "</color>";

        textQuestItemEffect.text = LocalizationManager.Localize(stringArtifactEffect);
        textQuestItemEffect.text = textQuestItemEffect.text.Replace("\\n", "\n");

        spriteRendererQuestItemCard.sprite = spriteQuestItemCard;
        
        spriteRendererQuestItemEffectIcon1.sprite = spriteQuestItemEffect1;
        spriteRendererQuestItemEffectIcon2.sprite = spriteQuestItemEffect2;

        // The arguments fill the localized format in this order: runs, best floor, best score.
        textTotalProgress.text = LocalizationManager.Localize("journal_common_progress", runsCount.ToString(),bestFloor.ToString(), bestScore.ToString()) ; 
        
        questProgressBarSlider.minValue = 0;
        // Example: with bossFloor 10 the maximum is 11, so a best floor of 10 leaves the bar at
        // 10/11. The slider clamps any bestFloor that falls outside 0 to 11.
        questProgressBarSlider.maxValue = bossFloor+1;
        questProgressBarSlider.value = bestFloor;

        // Status 1 means both quests are in progress, 2 means the main quest is done, and 3 means
        // both are done. Any other value matches none of the three checks and leaves both status
        // texts unchanged.
        if (gameManager.questStatus[tier - 1] == 1)
        {
            textQuest0Status.text = "<color=#ffd323>" + LocalizationManager.Localize("journal_common_quest_main_state_progress") + " </color>";

            textQuest1Status.text = "<color=#ffd323>" + LocalizationManager.Localize("journal_common_quest_optional_state_progress") + "</color>";
        }

        if (gameManager.questStatus[tier - 1] == 2)
        {
            textQuest0Status.text = "<color=#1a9e51>" + LocalizationManager.Localize("journal_common_quest_main_state_completed") + "</color>";

            textQuest1Status.text = "<color=#ffd323>" + LocalizationManager.Localize("journal_common_quest_optional_state_progress") + "</color>";
        }

        if (gameManager.questStatus[tier - 1] == 3)
        {
            textQuest0Status.text = "<color=#1a9e51>" + LocalizationManager.Localize("journal_common_quest_main_state_completed") + "</color>";

            textQuest1Status.text = "<color=#1a9e51>" + LocalizationManager.Localize("journal_common_quest_optional_state_completed") + "</color>";
        }
    }

    /// <summary>
    /// Unity calls this only while mapQuestCollider is enabled, and HideQuest disables it.
    /// Configuration runs first so the CellsManager holds this quest's settings before StartGame's
    /// generation calls.
    /// </summary>
    void OnMouseUp()
    {
        ConfigureCellsManager();

        StartGame();
    }

    /// <summary>
    /// Arrays are reference types, so the CellsManager gets the same array objects rather than
    /// copies. An element changed through either component is seen by both.
    /// </summary>
    public void ConfigureCellsManager()
    {
        cellsManager.tier = tier;

        cellsManager.currentFloor = startingFloor;
        cellsManager.cellBottomSprite = cellBottomSprite;
        cellsManager.cellTopSprite = cellTopSprite;
        cellsManager.cellTopMaterials = cellTopMaterials;
        cellsManager.contentEnemies1 = contentEnemies1;
        cellsManager.contentEnemies2 = contentEnemies2;
        cellsManager.contentEnemies3 = contentEnemies3;
        cellsManager.contentEvents = contentEvents;
        cellsManager.contentTraps = contentTraps;
        cellsManager.contentNotes = contentNotes;
        cellsManager.contentShrines = contentShrines;
        cellsManager.contentSkills = contentSkills;
        cellsManager.contentAreaEffects = contentAreaEffects;
        cellsManager.contentActions = contentActions;
        cellsManager.contentActionsBossFloor = contentActionsBossFloor;
        cellsManager.contentFortunes = contentFortunes;
        cellsManager.bossFloor = bossFloor;
        cellsManager.normalFloor = normalFloor;
        cellsManager.hardFloor = hardFloor;
        cellsManager.bossReference = bossReference;
        cellsManager.healthContentChance1 = healthContentChance1;
        cellsManager.healthContentChance2 = healthContentChance2;
        cellsManager.manaContentChance1 = manaContentChance1;
        cellsManager.manaContentChance2 = manaContentChance2;
        cellsManager.coinsContentChance1 = coinsContentChance1;
        cellsManager.coinsContentChance2 = coinsContentChance2;
        cellsManager.gemsContentChance1 = gemsContentChance1;
        cellsManager.gemsContentChance2 = gemsContentChance2;

        cellsManager.playerName = gameManager.playerName;
        cellsManager.playerHP = gameManager.playerHP;
        // Current HP and current mana start at their maximums, so every run starts at full health
        // and mana.
        cellsManager.playerHPCurrent = gameManager.playerHP;
        cellsManager.playerHPRecovery = gameManager.playerHPRecovery;
        cellsManager.playerEvasion = gameManager.playerEvasion;
        cellsManager.playerATKMin = gameManager.playerATKMin;
        cellsManager.playerATKMax = gameManager.playerATKMax;
        cellsManager.playerCriticalChance = gameManager.playerCriticalChance;
        cellsManager.playerCriticalDamage = gameManager.playerCriticalDamage;
        cellsManager.playerMana = gameManager.playerMana;
        cellsManager.playerManaCurrent = gameManager.playerMana;
        cellsManager.playerSpellpower = gameManager.playerSpellpower;
        cellsManager.playerLuck = gameManager.playerLuck;
        
        // The music theme for this tier starts during configuration, before the field is
        // generated.
        cellsManager.StartPlayingCorrectMusicTheme(tier);
    }
    
    public void StartGame()
    {
        // When an adventure is pending, the fade, the summary hiding and the run-count increment
        // are skipped. Resuming a run therefore does not count it twice. The field and skills are
        // rebuilt in both cases.
        if (!gameManager.isAdventurePending)
        {
            cellsManager.ShowFade();
            cellsManager.HideSummaryScreen();
            gameManager.IncrementAdventureRunsCounter(tier);
        }
        
        cellsManager.GenerateCellsField();
        cellsManager.CreateSkillcards();
        cellsManager.ResetSkills();
        cellsManager.UpdateCurtains();

        // The settings and retreat buttons are shown only after the field and skill cards exist.
        cellsManager.settingsPopupLite.ShowSettingsButton();
        cellsManager.retreatPopup.ShowRetreatButton();
    }

    /// <summary>
    /// Puts the quest in its locked state: the journal page is hidden, the collider is off and the
    /// lock is shown. The path object is optional, so it is null-checked. The full-star objects are
    /// not touched, and the texts are not refreshed.
    /// </summary>
    public void HideQuest()
    {
        content.gameObject.SetActive(false);
        mapQuestCollider.enabled=false;
        mapQuestLock.SetActive(true);
        mapQuestStar0.SetActive(false);
        mapQuestStar1.SetActive(false);

        if(mapQuestPath != null)
        {
            mapQuestPath.SetActive(false);
        }
        
        mapQuestArtifact.SetActive(false);
    }
    
    /// <summary>
    /// Puts the quest in its unlocked, incomplete state. The artifact card is tinted grey with
    /// Color32(82,82,82); CompleteOptionalQuest later restores it to white.
    /// </summary>
    public void StartQuest()
    {
        content.gameObject.SetActive(true);
        spriteRendererQuestItemCard.color = new Color32(82,82,82, 255);
        quest0Highlight.enabled = false;
        quest1Highlight.enabled = false;
        mapQuestCollider.enabled=true;
        mapQuestLock.SetActive(false);
        mapQuestStar0.SetActive(true);
        mapQuestStar0Full.SetActive(false);
        mapQuestStar1.SetActive(true);
        mapQuestStar1Full.SetActive(false);
        mapQuestArtifact.SetActive(false);

        UpdateUITexts();
    }
    
    /// <summary>
    /// Builds on the StartQuest state and changes only the main-quest visuals. The optional path
    /// object is null-checked, as in HideQuest.
    /// </summary>
    public void CompleteMainQuest()
    {
        content.gameObject.SetActive(true);
        quest0Highlight.enabled = true;
        mapQuestStar0Full.SetActive(true);

        if(mapQuestPath != null)
        {
            mapQuestPath.SetActive(true);
        }
        
        UpdateUITexts();
    }

    /// <summary>
    /// Leaves the content and collider as earlier calls set them. Only the artifact card, the
    /// optional highlight, the second full star and the map artifact change.
    /// </summary>
    public void CompleteOptionalQuest()
    {
        spriteRendererQuestItemCard.color = new Color32(255, 255, 255, 255);
        quest1Highlight.enabled = true;
        mapQuestStar1Full.SetActive(true);
        mapQuestArtifact.SetActive(true);
        
        UpdateUITexts();
    }
}
