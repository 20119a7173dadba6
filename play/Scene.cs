/*
 * Builds the whole game object graph in code and wires every component reference that the game
 * scripts read. Each object goes through Make, which registers it in one flat dictionary under its
 * full name, so the indexer and Get<T> can find it later. The constructor sets up the camera,
 * GameManager, CellsManager and player stats, then calls the builders in a fixed order. That order
 * matters: popups read the sound manager made with the managers, the board looks up the note popup
 * and takes the skill cards, and the map needs the finished CellsManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene, built in code as the inspector would hold it: every object with a unique name, its
/// components and the references between them. Blank sprites stand in for the missing art.
/// </summary>
public class Scene
{
    /// <summary>
    /// Keyed by the exact name passed to Make; names like "cell-3/enemy" are flat keys, not paths,
    /// and a repeated name makes Dictionary.Add throw.
    /// </summary>
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    public GameManager gameManager;
    public CellsManager cellsManager;
    /// <summary>
    /// Row-major: index = row * 5 + column, so cell-7 is row 1, column 2.
    /// </summary>
    public Cell[] cells;
    /// <summary>
    /// Holds tiers 1 to 4 at indices 0 to 3.
    /// </summary>
    public AdventureStarter[] nodes;

    /// <summary>
    /// Throws KeyNotFoundException for a name that was never registered.
    /// </summary>
    public GameObject this[string name] => objects[name];

    /// <summary>
    /// Looks the object up by name, then asks it for a component of type T.
    /// </summary>
    public T Get<T>(string name) => objects[name].GetComponent<T>();

    /// <summary>
    /// Each builder below relies on the fields and registry entries set by the steps before it.
    /// </summary>
    public Scene()
    {
        Camera.main = Add<Camera>("camera", z: -10f);

        gameManager = Add<GameManager>("game");
        GameObject uiCore = Make("ui-core");
        cellsManager = Add<CellsManager>("cells");
        gameManager.cellsManager = cellsManager;
        gameManager.UICore = uiCore;
        // questStatus has four entries, the same count as the four nodes built in BuildMap.
        gameManager.playerClassId = 1;
        gameManager.playerName = "Hero";
        gameManager.playerHP = 30;
        gameManager.playerATKMin = 2;
        gameManager.playerATKMax = 4;
        gameManager.playerCriticalChance = 5;
        gameManager.playerCriticalDamage = 150;
        gameManager.playerMana = 10;
        gameManager.playerSpellpower = 100;
        gameManager.questStatus = new[] { 1, 0, 0, 0 };
        gameManager.volumeMusic = 0.5f;
        gameManager.volumeEffects = 0.5f;

        // BuildPopups reads cellsManager.soundManager, which BuildManagers sets, and BuildBoard
        // needs the note popup texts and the skill cards, so this order must hold.
        BuildManagers(uiCore);
        BuildPopups(uiCore);
        InventoryItemSkill[] skillCards = BuildSkillCards(uiCore, out ClassSkill classSkill);
        BuildBoard(skillCards, classSkill);
        BuildMap();
        BuildExtras();
    }

    /// <summary>
    /// Fills the HUD and overlay fields on CellsManager, then creates the VFX, sound, cursor, task,
    /// retreat and difficulty components and hands each one to cm.
    /// </summary>
    void BuildManagers(GameObject uiCore)
    {
        CellsManager cm = cellsManager;
        cm.gameManager = gameManager;
        cm.textHP = Text("hud/hp", uiCore);
        cm.textMana = Text("hud/mana", uiCore);
        cm.textATK = Text("hud/atk", uiCore);
        cm.textArmor = Text("hud/armor", uiCore);
        cm.textCoins = Text("hud/coins", uiCore);
        cm.textGems = Text("hud/gems", uiCore);
        cm.textExperience = Text("hud/experience", uiCore);
        // The HP bar is the HP text's own transform rather than a separate object.
        cm.hpBar = cm.textHP.transform;
        // The tooltip and the summary screen start inactive, and their texts are created as
        // children of those hidden objects.
        cm.tooltip = Make("tooltip", active: false);
        cm.textTooltipHeader = Text("tooltip/header", cm.tooltip);
        cm.textTooltipDescription = Text("tooltip/description", cm.tooltip);
        cm.textCombat = Add<TextMeshProUGUI>("combat-text", active: false);
        cm.summaryScreen = Make("summary", active: false);
        cm.textSummaryFloor = Text("summary/floor", cm.summaryScreen);
        cm.textSummaryExperience = Text("summary/experience", cm.summaryScreen);
        cm.textSummaryCoins = Text("summary/coins", cm.summaryScreen);
        cm.textSummaryGems = Text("summary/gems", cm.summaryScreen);
        cm.fade = Add<SpriteRenderer>("fade");
        cm.artifactFade = Add<SpriteRenderer>("artifact-fade");
        cm.curtains = Add<SpriteRenderer>("curtains");
        // Blanks numbers from 1, giving curtain-1 to curtain-4.
        cm.curtainSprites = Blanks("curtain", 4);

        VFXManager vfx = Add<VFXManager>("vfx");
        // Particles numbers from 0, so these are vfx/one-shot-0 to vfx/one-shot-79, all parented
        // under the vfx object.
        vfx.oneShotParticleSystems = Particles("vfx/one-shot", 80, vfx.gameObject);
        vfx.poolParticleSystems = Particles("vfx/pool", 8, vfx.gameObject);
        // poolObjects and customObjects are only sized here, 3 and 10 slots, and every slot is
        // still null.
        vfx.poolObjects = new ParticleSystem[3];
        vfx.customParticleSystems = Particles("vfx/custom", 22, vfx.gameObject);
        vfx.customObjects = new ParticleSystem[10];
        cm.vfxManager = vfx;

        SoundManager sound = Add<SoundManager>("sound");
        sound.gameManager = gameManager;
        sound.sfxSource = Add<AudioSource>("sound/sfx", sound.gameObject);
        sound.musicSource = Add<AudioSource>("sound/music", sound.gameObject);
        // Creates 122 clips named sfx-0 to sfx-121, and four themes named theme-1 to theme-4.
        sound.sfxClips = Enumerable.Range(0, 122).Select(i => new AudioClip { name = "sfx-" + i }).ToArray();
        sound.musicThemes = Enumerable.Range(1, 4).Select(i => new AudioClip { name = "theme-" + i }).ToArray();
        cm.soundManager = sound;

        cm.cursorManager = Add<CursorManager>("cursor");
        cm.cursorManager.cursorTexture = new Texture2D { name = "cursor-default" };
        cm.tasksManager = Add<TasksManager>("tasks");

        RetreatPopup retreat = Add<RetreatPopup>("retreat");
        retreat.retreatButton = Make("retreat-button", uiCore, active: false);
        cm.retreatPopup = retreat;

        DifficultyController difficulty = Add<DifficultyController>("difficulty");
        // Both the highlights and difficultyTabs list easy first and hard second, so index 0 means
        // easy in both arrays.
        difficulty.difficultyHighlight = new[] { Add<SpriteRenderer>("difficulty/easy", difficulty.gameObject), Add<SpriteRenderer>("difficulty/hard", difficulty.gameObject) };
        OpenCloseUITabs easyTab = Add<OpenCloseUITabs>("difficulty/tab-easy", difficulty.gameObject);
        OpenCloseUITabs hardTab = Add<OpenCloseUITabs>("difficulty/tab-hard", difficulty.gameObject);
        easyTab.tabContent = Make("difficulty/tab-easy/content", easyTab.gameObject);
        hardTab.tabContent = Make("difficulty/tab-hard/content", hardTab.gameObject);
        // Each tab names the other as its otherTabs, so the two tabs point at each other.
        easyTab.otherTabs = new[] { hardTab };
        hardTab.otherTabs = new[] { easyTab };
        difficulty.difficultyTabs = new[] { easyTab, hardTab };
        difficulty.diffcultyEnemiesHealthBoost = 2;
        difficulty.difficultyEnemiesAttackBoost = 1;
        cm.difficultyController = difficulty;
    }

    /// <summary>
    /// Creates the full and lite settings popups, the two tutorial popups and the note popup, and
    /// links each to the managers that already exist.
    /// </summary>
    void BuildPopups(GameObject uiCore)
    {
        SettingsPopup settings = Add<SettingsPopup>("settings");
        settings.gameManager = gameManager;
        settings.soundManager = cellsManager.soundManager;
        // Six flag sprites, in the order english, russian, chinese, spanish, german, french.
        settings.languageSprites = new[] { "english", "russian", "chinese", "spanish", "german", "french" }.Select(l => Blank("flag-" + l)).ToArray();
        settings.languageSpriteRenderer = Add<Image>("settings/language", settings.gameObject);
        settings.textMusicVolume = Text("settings/music-text", settings.gameObject);
        settings.textEffectsVolume = Text("settings/sfx-text", settings.gameObject);
        // VolumeSlider attaches the popup's update method to the slider, so each value change
        // calls it with the new float.
        settings.sliderMusic = VolumeSlider("settings/music", settings.gameObject, settings.UpdateMusicVolumeText);
        settings.sliderEffects = VolumeSlider("settings/sfx", settings.gameObject, settings.UpdateEffectsVolumeText);

        SettingsPopupLite lite = Add<SettingsPopupLite>("settings-lite");
        lite.gameManager = gameManager;
        lite.soundManager = cellsManager.soundManager;
        lite.textMusicVolume = Text("settings-lite/music-text", lite.gameObject);
        lite.textEffectsVolume = Text("settings-lite/sfx-text", lite.gameObject);
        lite.sliderMusic = VolumeSlider("settings-lite/music", lite.gameObject, lite.UpdateMusicVolumeText);
        lite.sliderEffects = VolumeSlider("settings-lite/sfx", lite.gameObject, lite.UpdateEffectsVolumeText);
        // The lite settings button sits under uiCore and starts inactive.
        lite.settingsLiteButton = Make("settings-lite-button", uiCore, active: false);
        cellsManager.settingsPopupLite = lite;

        TutorialTooltipPopup tutorial = Add<TutorialTooltipPopup>("tutorial", active: false);
        tutorial.gameManager = gameManager;
        tutorial.tutorialSpriteRenderer1 = Add<SpriteRenderer>("tutorial/image-1", tutorial.gameObject);
        tutorial.tutorialSpriteRenderer2 = Add<SpriteRenderer>("tutorial/image-2", tutorial.gameObject);
        tutorial.tutorialSprites1 = Blanks("tutorial-1", 2);
        tutorial.tutorialSprites2 = Blanks("tutorial-2", 2);
        cellsManager.tutorialTooltipPopup = tutorial;

        TutorialNewContentPopup newContent = Add<TutorialNewContentPopup>("new-content", active: false);
        // The new-content popup carries an OpenCloseUIPopups component next to its own script.
        newContent.gameObject.AddComponent<OpenCloseUIPopups>();
        newContent.gameManager = gameManager;
        newContent.spriteRendererCardClass = Add<SpriteRenderer>("new-content/class", newContent.gameObject);
        newContent.spriteRendererCardTerritory = Add<SpriteRenderer>("new-content/territory", newContent.gameObject);
        newContent.textClassDescription = Text("new-content/description", newContent.gameObject);
        newContent.spritesCardClass = Blanks("class-card", 4);
        newContent.spritesCardShirts = Blanks("card-shirt", 4);
        // Four keys, new_content_class_1 to new_content_class_4, one for each of the four class
        // card sprites above.
        newContent.textsClassDescriptionLocalizationKey = Enumerable.Range(1, 4).Select(i => "new_content_class_" + i).ToArray();
        gameManager.tutorialNewContentPopup = newContent;

        CellContentNotePopup notePopup = Add<CellContentNotePopup>("note-popup", active: false);
        notePopup.gameManager = gameManager;
        // These three texts are not stored here; BuildBoard finds them again by these exact names
        // through Get, so renaming one means changing both places.
        Text("note-popup/name", notePopup.gameObject);
        Text("note-popup/description", notePopup.gameObject);
        Text("note-popup/reward", notePopup.gameObject);
    }

    /// <summary>
    /// Makes three skill cards, each bound to one of the equipped skill assets, and returns the
    /// class skill card through the out parameter for BuildBoard.
    /// </summary>
    InventoryItemSkill[] BuildSkillCards(GameObject uiCore, out ClassSkill classSkill)
    {
        // Skill takes (name, manacost, damage, healing, cooldown), so fireball costs 3 mana, deals
        // 5 damage, heals 0 and has a cooldown of 3.
        InventoryItemSkillScriptableObject[] equipped = { Skill("fireball", 3, 5, 0, 3), Skill("heal", 2, 0, 6, 2), Skill("spark", 1, 2, 0, 1) };
        InventoryItemSkill[] skillCards = new InventoryItemSkill[3];
        // For i = 0, 1, 2 the names are skill-1 to skill-3, and the slots sit at x = -1.5, 0 and
        // 1.5, all at y = -4.25.
        for (int i = 0; i < skillCards.Length; i++)
        {
            string name = "skill-" + (i + 1);
            // The card rests at local zero in its slot, where a rest or a shake puts it back.
            GameObject slot = Make(name + "-slot", uiCore, x: i * 1.5f - 1.5f, y: -4.25f);
            InventoryItemSkill card = Add<InventoryItemSkill>(name, slot);
            card.gameObject.AddComponent<BoxCollider2D>();
            card.cellsManager = cellsManager;
            // Card i takes equipped[i], and skillReferenceID counts from 1, so skill-2 holds heal
            // with ID 2.
            card.referenceSkill = equipped[i];
            card.skillReferenceID = i + 1;
            card.textCardMana = Text(name + "/mana", card.gameObject);
            card.textCardMain = Text(name + "/main", card.gameObject);
            card.textCardCooldown = Text(name + "/cooldown", card.gameObject);
            card.spriteRendererCard = Add<SpriteRenderer>(name + "/card", card.gameObject);
            card.blockedSign = Make(name + "/blocked", card.gameObject, active: false);
            card.notEnoughManaSign = Make(name + "/low-mana", card.gameObject, active: false);
            // Each card gets its own new reveal sprites; the three cards share no Sprite
            // instances.
            card.sourceRevealEnemiesSprite = Blank("reveal-enemy");
            card.sourceRevealGoldSprite = Blank("reveal-coins");
            card.sourceRevealGemsSprite = Blank("reveal-gems");
            card.sourceRevealSpellsSprite = Blank("reveal-skill");
            card.sourceRevealHealthSprite = Blank("reveal-health");
            card.sourceRevealManaSprite = Blank("reveal-mana");
            card.sourceRevealTrapsSprite = Blank("reveal-trap");
            card.sourceRevealExitSprite = Blank("reveal-exit");
            skillCards[i] = card;
        }
        cellsManager.allSkillCards = skillCards;

        // The class skill card is returned through the out parameter because every cell built in
        // BuildBoard holds a reference to it.
        classSkill = Add<ClassSkill>("class-skill", uiCore);
        classSkill.textCooldown = Text("class-skill/cooldown", classSkill.gameObject);
        return skillCards;
    }

    /// <summary>
    /// A 5x5 board, cell-0 top left to cell-24 bottom right; each cell's cellsAround are its up to
    /// 8 neighbours, and each cell holds one child for every kind of content (cell-N/enemy, ...).
    /// </summary>
    void BuildBoard(InventoryItemSkill[] skillCards, ClassSkill classSkill)
    {
        // Throws if BuildPopups has not registered note-popup first.
        GameObject notePopup = objects["note-popup"];
        // One boss particle system is shared by all 25 enemy contents.
        ParticleSystem bossVFX = Add<ParticleSystem>("vfx-boss");
        cells = new Cell[25];
        for (int i = 0; i < cells.Length; i++)
        {
            string n = "cell-" + i;
            // The integer division and the modulo run before the scaling: cell-7 sits at column 2
            // and row 1, so x = 2 * 1.5 - 3 = 0 and y = 3 - 1 * 1.5 = 1.5. cell-0 ends up at (-3,
            // 3) and cell-24 at (3, -3).
            GameObject go = Make(n, x: i % 5 * 1.5f - 3f, y: 3f - i / 5 * 1.5f);
            go.AddComponent<BoxCollider2D>();
            Cell cell = go.AddComponent<Cell>();
            cells[i] = cell;
            cell.cellsManager = cellsManager;
            cell.skillCards = skillCards;
            cell.classSkillCard = classSkill;
            // Bottom, top and blocked sign get SpriteRenderers, but the shadow is a bare object.
            cell.cellBottom = Add<SpriteRenderer>(n + "/bottom", go).gameObject;
            cell.cellTop = Add<SpriteRenderer>(n + "/top", go).gameObject;
            cell.cellShadow = Make(n + "/shadow", go);
            cell.cellBlockedSign = Add<SpriteRenderer>(n + "/blocked", go).gameObject;
            cell.textCurrentFloor = Text(n + "/floor", go);
            cell.spriteRendererRevealIcon = Add<SpriteRenderer>(n + "/reveal", go);

            // Content looks up the cell by name n, so the cell object must be registered first, as
            // Make has just done.
            cell.cellContentExit = Content(n, "exit");
            CellContentExit exit = cell.cellContentExit.AddComponent<CellContentExit>();
            exit.cellsManager = cellsManager;
            exit.spriteLocked = Blank("exit-locked");
            exit.spriteUnlocked = Blank("exit-open");

            cell.cellContentEnemy = Content(n, "enemy");
            CellContentEnemy enemy = cell.cellContentEnemy.AddComponent<CellContentEnemy>();
            enemy.cellsManager = cellsManager;
            enemy.parentCell = cell;
            // The enemy script reuses the SpriteRenderer that Content already added; trap, area,
            // action and fortune do the same below.
            enemy.enemySpriteRenderer = cell.cellContentEnemy.GetComponent<SpriteRenderer>();
            enemy.enemyKeyIcon = Make(n + "/enemy/key", cell.cellContentEnemy, active: false);
            enemy.VFXSleep = Add<ParticleSystem>(n + "/enemy/sleep", cell.cellContentEnemy);
            enemy.VFXBoss = bossVFX;
            enemy.textEnemyHP = Text(n + "/enemy/hp", cell.cellContentEnemy);
            enemy.textEnemyATK = Text(n + "/enemy/atk", cell.cellContentEnemy);

            cell.cellContentKey = Content(n, "key");
            CellContentKey key = cell.cellContentKey.AddComponent<CellContentKey>();
            key.parentCell = cell;
            key.cellsManager = cellsManager;
            // Tooltip writes "content_key_header" and "content_key_description" into the card's
            // fields by reflection.
            Tooltip(key, "content_key");

            cell.cellContentQuestItem = Content(n, "quest-item");
            CellContentQuestItem questItem = cell.cellContentQuestItem.AddComponent<CellContentQuestItem>();
            questItem.parentCell = cell;
            questItem.gameManager = gameManager;
            questItem.cellsManager = cellsManager;
            Tooltip(questItem, "content_quest_item");

            cell.cellContentCoins = Content(n, "coins");
            CellContentCoins coins = cell.cellContentCoins.AddComponent<CellContentCoins>();
            coins.parentCell = cell;
            coins.cellsManager = cellsManager;
            coins.gameManager = gameManager;
            coins.coinsSprites = Blanks("coins", 3);
            coins.textCoinsAmount = Text(n + "/coins/amount", cell.cellContentCoins);
            Tooltip(coins, "content_coins");

            cell.cellContentHealth = Content(n, "health");
            CellContentHealth health = cell.cellContentHealth.AddComponent<CellContentHealth>();
            health.parentCell = cell;
            health.cellsManager = cellsManager;
            health.healthSprites = Blanks("health", 3);
            health.textHealthAmount = Text(n + "/health/amount", cell.cellContentHealth);
            Tooltip(health, "content_health");

            cell.cellContentMana = Content(n, "mana");
            CellContentMana mana = cell.cellContentMana.AddComponent<CellContentMana>();
            mana.parentCell = cell;
            mana.cellsManager = cellsManager;
            mana.manaSprites = Blanks("mana", 3);
            mana.textManaAmount = Text(n + "/mana/amount", cell.cellContentMana);
            Tooltip(mana, "content_mana");

            cell.cellContentGems = Content(n, "gems");
            CellContentGems gems = cell.cellContentGems.AddComponent<CellContentGems>();
            gems.parentCell = cell;
            gems.cellsManager = cellsManager;
            gems.gameManager = gameManager;
            gems.gemsSprites = Blanks("gems", 3);
            gems.textGemsAmount = Text(n + "/gems/amount", cell.cellContentGems);
            Tooltip(gems, "content_gems");

            cell.cellContentEvent = Content(n, "event");
            cell.cellContentEvent.AddComponent<CellContentEvent>();

            cell.cellContentTrap = Content(n, "trap");
            CellContentTrap trap = cell.cellContentTrap.AddComponent<CellContentTrap>();
            trap.cellsManager = cellsManager;
            trap.parentCell = cell;
            trap.trapSpriteRenderer = cell.cellContentTrap.GetComponent<SpriteRenderer>();
            trap.textTrapManacost = Text(n + "/trap/cost", cell.cellContentTrap);
            trap.skillCards = skillCards;

            cell.cellContentNote = Content(n, "note");
            CellContentNote note = cell.cellContentNote.AddComponent<CellContentNote>();
            note.gameManager = gameManager;
            note.cellsManager = cellsManager;
            // All 25 notes share the single note popup and its three texts.
            note.adventureNotePopup = notePopup;
            note.parentCell = cell;
            note.textNoteName = Get<TextMeshProUGUI>("note-popup/name");
            note.textNoteDescription = Get<TextMeshProUGUI>("note-popup/description");
            note.textNoteReward = Get<TextMeshProUGUI>("note-popup/reward");
            Tooltip(note, "content_note");

            cell.cellContentShrine = Content(n, "shrine");
            cell.cellContentSkill = Content(n, "skill");

            cell.cellContentAreaEffect = Content(n, "area");
            CellContentAreaEffect area = cell.cellContentAreaEffect.AddComponent<CellContentAreaEffect>();
            area.cellsManager = cellsManager;
            area.spriteRendererCardArea = cell.cellContentAreaEffect.GetComponent<SpriteRenderer>();
            area.textCounter = Text(n + "/area/counter", cell.cellContentAreaEffect);

            cell.cellContentAction = Content(n, "action");
            CellContentAction action = cell.cellContentAction.AddComponent<CellContentAction>();
            action.cellsManager = cellsManager;
            action.parentCell = cell;
            action.spriteRendererCardAction = cell.cellContentAction.GetComponent<SpriteRenderer>();

            cell.cellContentFortune = Content(n, "fortune");
            CellContentFortune fortune = cell.cellContentFortune.AddComponent<CellContentFortune>();
            fortune.cellsManager = cellsManager;
            fortune.spriteRendererCardFortune = cell.cellContentFortune.GetComponent<SpriteRenderer>();
        }

        // This is a second pass because a cell's neighbours include cells with higher indices,
        // which exist only once the first loop has finished.
        for (int i = 0; i < cells.Length; i++)
        {
            int row = i / 5, col = i % 5;
            // Where keeps index order. cell-0 gets cells 1, 5 and 6; cell-2 gets 1, 3, 6, 7 and 8;
            // cell-6 gets 0, 1, 2, 5, 7, 10, 11 and 12.
            cells[i].cellsAround = cells.Where((c, j) => j != i && Math.Abs(j / 5 - row) <= 1 && Math.Abs(j % 5 - col) <= 1).ToArray();
            // The key and quest item scripts receive the same cells array, not a copy of it.
            cells[i].cellContentKey.GetComponent<CellContentKey>().allCells = cells;
            cells[i].cellContentQuestItem.GetComponent<CellContentQuestItem>().allCells = cells;
        }
        // CellsManager shares this same array instance as well.
        cellsManager.allCells = cells;
    }

    /// <summary>
    /// Four quest nodes (node-1 .. node-4) with their journal pages (journal-1 ..), sharing one small
    /// set of assets that covers every trap, action and fortune type.
    /// </summary>
    void BuildMap()
    {
        // One trap asset is created for each enum value, in enum order. The localization keys use
        // the integer value plus 1, so the value 0 gets trap_1_name.
        CellContentTrapScriptableObject[] traps = Enum.GetValues<CellContentTrapScriptableObject.Type>().Select(type =>
        {
            CellContentTrapScriptableObject trap = Asset<CellContentTrapScriptableObject>(type.ToString());
            trap.trapName = "trap_" + ((int)type + 1) + "_name";
            trap.trapDescription = "trap_" + ((int)type + 1) + "_description";
            trap.trapCellContentSprite = Blank(type.ToString());
            trap.trapType = type;
            // The miss trap's penalty is a percent chance, so it gets one that shows in play.
            trap.trapPenaltyValue = type == CellContentTrapScriptableObject.Type.attackEnemyMiss ? 50 : 1;
            // Every trap costs 2 mana.
            trap.trapManacost = 2;
            return trap;
        }).ToArray();
        // actionPower[i] is the power of the action type whose integer value is i. An enum value
        // of 15 or more would make the lookup below throw IndexOutOfRangeException.
        int[] actionPower = { 0, 3, 4, 5, 0, 0, 0, 0, 10, 0, 5, 5, 2, 2, 2 };
        CellContentActionScriptableObject[] actions = Enum.GetValues<CellContentActionScriptableObject.Type>().Select(type =>
        {
            CellContentActionScriptableObject action = Asset<CellContentActionScriptableObject>(type.ToString());
            action.actionHeader = "action_" + ((int)type + 1) + "_header";
            action.actionDescription = "action_" + ((int)type + 1) + "_description";
            action.actionType = type;
            action.powerValue = actionPower[(int)type];
            // Only these two action types get a powerValueExtra of 3; every other type gets 0.
            action.powerValueExtra = type == CellContentActionScriptableObject.Type.ReloadCurrentFloor || type == CellContentActionScriptableObject.Type.RandomSpellDiscard ? 3 : 0;
            action.actionSprite = Blank(type.ToString());
            return action;
        }).ToArray();
        // fortunePower[i] is the power of the fortune type whose integer value is i, so the ten
        // entries must cover every value of that enum.
        int[] fortunePower = { 0, 2, 1, 2, 0, 20, 1, 5, 2, 1 };
        CellContentFortuneScriptableObject[] fortunes = Enum.GetValues<CellContentFortuneScriptableObject.Type>().Select(type =>
        {
            CellContentFortuneScriptableObject fortune = Asset<CellContentFortuneScriptableObject>(type.ToString());
            fortune.fortuneHeader = "fortune_" + ((int)type + 1) + "_header";
            fortune.fortuneDescription = "fortune_" + ((int)type + 1) + "_description";
            fortune.fortuneType = type;
            fortune.powerValue = fortunePower[(int)type];
            fortune.fortuneSprite = Blank(type.ToString());
            return fortune;
        }).ToArray();
        // Area names each asset "Type-Subtype", for example "Buff-Experience", so the two Debuff
        // entries still get different names.
        CellContentAreaEffectScriptableObject[] areas =
        {
            Area(CellContentAreaEffectScriptableObject.Type.Buff, CellContentAreaEffectScriptableObject.Subtype.Experience, 1),
            Area(CellContentAreaEffectScriptableObject.Type.UntilAllCardsOpen, CellContentAreaEffectScriptableObject.Subtype.Key, 0),
            Area(CellContentAreaEffectScriptableObject.Type.Debuff, CellContentAreaEffectScriptableObject.Subtype.LoseArmor, 1),
            Area(CellContentAreaEffectScriptableObject.Type.Debuff, CellContentAreaEffectScriptableObject.Subtype.SpellCooldownReverse, 0),
            Area(CellContentAreaEffectScriptableObject.Type.PermanentWhileAreaIsOpen, CellContentAreaEffectScriptableObject.Subtype.SpoiledMana, 0),
            Area(CellContentAreaEffectScriptableObject.Type.Negative, CellContentAreaEffectScriptableObject.Subtype.Traps, 0),
        };
        // The campfire, the page, the shrine and the ice-lance skill are made once and shared by
        // all four nodes.
        CellContentEventScriptableObject campfire = Asset<CellContentEventScriptableObject>("campfire");
        campfire.eventSprite = Blank("campfire");
        campfire.eventDifficulty = 3;
        CellContentNoteScriptableObject page = Asset<CellContentNoteScriptableObject>("torn-page");
        page.noteName = "note_1_name";
        page.noteDescription = "note_1_description";
        page.rewardExperienceValue = 5;
        CellContentShrineScriptableObject shrine = Asset<CellContentShrineScriptableObject>("shrine");
        shrine.shrineSprite = Blank("shrine");
        InventoryItemSkillScriptableObject[] skills = { Skill("ice-lance", 2, 4, 0, 2) };

        GameObject map = Make("map");
        GameObject journal = Make("journal");
        // t runs from 1 to 4 and is stored at t - 1; the nodes sit at x = -3, -1, 1 and 3 under
        // map.
        nodes = new AdventureStarter[4];
        for (int t = 1; t <= 4; t++)
        {
            string n = "node-" + t, j = "journal-" + t, q = "quest_" + t;
            GameObject go = Make(n, map, x: t * 2f - 5f);
            AdventureStarter node = go.AddComponent<AdventureStarter>();
            nodes[t - 1] = node;
            // The journal page is parented under journal, not under the node, but the node keeps
            // it as content and all page texts are created as its children.
            node.content = Make(j, journal);
            node.textQuestHeader = Text(j + "/header", node.content);
            node.textQuestDescription = Text(j + "/description", node.content);
            node.textQuest0Name = Text(j + "/main", node.content);
            node.textQuest0Status = Text(j + "/main-status", node.content);
            node.textQuest0Summary = Text(j + "/main-summary", node.content);
            node.textQuest1Name = Text(j + "/optional", node.content);
            node.textQuest1Status = Text(j + "/optional-status", node.content);
            node.textQuest1Summary = Text(j + "/optional-summary", node.content);
            node.textQuestItemName = Text(j + "/artifact", node.content);
            node.textQuestItemEffect = Text(j + "/artifact-effect", node.content);
            node.textTotalProgress = Text(j + "/progress", node.content);
            node.spriteRendererQuestItemEffectIcon1 = Add<SpriteRenderer>(j + "/effect-icon-1", node.content);
            node.spriteRendererQuestItemEffectIcon2 = Add<SpriteRenderer>(j + "/effect-icon-2", node.content);
            node.spriteRendererQuestItemCard = Add<SpriteRenderer>(j + "/artifact-card", node.content);
            node.questProgressBarSlider = Add<Slider>(j + "/progress-bar", node.content);
            node.quest0Highlight = Add<SpriteRenderer>(j + "/main-highlight", node.content);
            node.quest1Highlight = Add<SpriteRenderer>(j + "/optional-highlight", node.content);

            node.mapQuestCollider = go.AddComponent<CircleCollider2D>();
            node.mapQuestLock = Make(n + "/lock", go);
            node.mapQuestStar0 = Make(n + "/main-star", go);
            node.mapQuestStar0Full = Make(n + "/main-star/full", node.mapQuestStar0);
            node.mapQuestStar1 = Make(n + "/optional-star", go);
            node.mapQuestStar1Full = Make(n + "/optional-star/full", node.mapQuestStar1);
            // The last node has no path onward.
            node.mapQuestPath = t < 4 ? Make(n + "/path", go) : null;
            node.mapQuestArtifact = Make(n + "/artifact", go);

            node.questName = q + "_name";
            node.questDescription = q + "_description";
            node.quest0Name = q + "_main";
            node.quest1Name = q + "_optional";
            node.quest0Summary = q + "_main_summary";
            node.quest1Summary = q + "_optional_summary";
            node.stringArtifactName = q + "_artifact_name";
            node.stringArtifactEffect = q + "_artifact_effect";
            node.spriteQuestItemEffect1 = Blank(q + "-effect-1");
            node.spriteQuestItemEffect2 = Blank(q + "-effect-2");
            node.spriteQuestItemCard = Blank(q + "-artifact");

            node.cellsManager = cellsManager;
            node.gameManager = gameManager;
            node.tier = t;
            node.startingFloor = 1;
            // Each tier gets its own sprites and material, named by t, for example bottom-2-1 to
            // bottom-2-3, top-2 and dissolve-2.
            node.cellBottomSprite = Blanks("bottom-" + t, 3);
            node.cellTopSprite = Blank("top-" + t);
            node.cellTopMaterials = new[] { new Material { name = "dissolve-" + t } };
            // Enemy runs on every pass, so each node gets its own enemy assets. Their names repeat
            // across nodes, but assets never go into objects, so the names cannot clash.
            node.contentEnemies1 = new[] { Enemy("rat", 3, 1), Enemy("bat", 2, 1, sleeping: true) };
            node.contentEnemies2 = new[] { Enemy("goblin", 5, 2), Enemy("shaman", 4, 1, leader: true) };
            node.contentEnemies3 = new[] { Enemy("orc", 8, 3, defender: true), Enemy("cultist", 6, 2, prepared: true) };
            node.bossReference = Enemy("lich", 20, 4, boss: true);
            node.contentEvents = new[] { campfire };
            node.contentTraps = traps;
            node.contentNotes = new[] { page };
            node.contentShrines = new[] { shrine };
            node.contentSkills = skills;
            node.contentAreaEffects = areas;
            node.contentActions = actions;
            // The boss floor draws only from these three action types, taken from the same action
            // assets as normal floors.
            node.contentActionsBossFloor = actions.Where(a => a.actionType == CellContentActionScriptableObject.Type.DealRandomDamage || a.actionType == CellContentActionScriptableObject.Type.DealAOEDamage || a.actionType == CellContentActionScriptableObject.Type.IncreasePlayerArmor).ToArray();
            node.contentFortunes = fortunes;
            node.bossFloor = 5;
            node.normalFloor = 2;
            node.hardFloor = 4;
            // The chained assignment sets all three first chances to 50, and the next line sets
            // all three second chances to 85.
            node.healthContentChance1 = node.manaContentChance1 = node.coinsContentChance1 = 50;
            node.healthContentChance2 = node.manaContentChance2 = node.coinsContentChance2 = 85;
            node.gemsContentChance1 = 60;
            node.gemsContentChance2 = 90;
        }
        // GameManager holds the same array as nodes.
        gameManager.adventureStarters = nodes;
    }

    /// <summary>
    /// Adds the remaining standalone objects: the artifact tooltip, one localized text, the
    /// language dropdown and the debug particle object.
    /// </summary>
    void BuildExtras()
    {
        ShowArtifactTooltip artifact = Add<ShowArtifactTooltip>("artifact");
        artifact.gameObject.AddComponent<BoxCollider2D>();
        artifact.cellsManager = cellsManager;
        artifact.gameManager = gameManager;

        Add<Text>("localized-text").gameObject.AddComponent<LocalizedText>().LocalizationKey = "trap_header";

        Dropdown dropdown = Add<Dropdown>("language-dropdown");
        dropdown.options.Add(new Dropdown.OptionData("English"));
        dropdown.options.Add(new Dropdown.OptionData("Russian"));
        dropdown.captionText = Add<Text>("language-dropdown/caption", dropdown.gameObject);
        // The keys follow the order of the options: index 0 is English and index 1 is Russian.
        dropdown.gameObject.AddComponent<LocalizedDropdown>().LocalizationKeys = new[] { "language_english", "language_russian" };

        DebugVFX debug = Add<DebugVFX>("debug-vfx");
        debug.particleSystemGameObject = Add<ParticleSystem>("debug-vfx/particles", debug.gameObject);
        debug.transformY = -4f;
    }

    /// <summary>
    /// Creates and registers every object in the scene. The position is set after SetParent, so x,
    /// y and z are local to the parent. If the name is already taken, the object is created and
    /// then Dictionary.Add throws.
    /// </summary>
    GameObject Make(string name, GameObject parent = null, bool active = true, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        objects.Add(name, go);
        return go;
    }

    /// <summary>
    /// Every component is created on its own new named object; none is added to an existing one.
    /// </summary>
    T Add<T>(string name, GameObject parent = null, bool active = true, float x = 0f, float y = 0f, float z = 0f) where T : Component, new() =>
        Make(name, parent, active, x, y, z).AddComponent<T>();

    /// <summary>
    /// Text objects always need a parent; the name alone sets no hierarchy.
    /// </summary>
    TextMeshProUGUI Text(string name, GameObject parent) => Add<TextMeshProUGUI>(name, parent);

    /// <summary>
    /// A card object inside a cell: its sprite and its collider, hidden until a field places it.
    /// </summary>
    GameObject Content(string cell, string part)
    {
        // The parent is found by the cell's registered name, and the child is named cell/part, for
        // example "cell-3/enemy". The collider is disabled as well as the object being inactive.
        GameObject go = Make(cell + "/" + part, objects[cell], active: false);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().enabled = false;
        return go;
    }

    static void Tooltip(MonoBehaviour card, string key)
    {
        // Type.GetField finds only public fields and returns null if the name is absent, which
        // then throws here. The key "content_coins" gives "content_coins_header" and
        // "content_coins_description".
        card.GetType().GetField("tooltipHeader").SetValue(card, key + "_header");
        card.GetType().GetField("contentDescription").SetValue(card, key + "_description");
    }

    Slider VolumeSlider(string name, GameObject parent, UnityEngine.Events.UnityAction<float> onChange)
    {
        Slider slider = Add<Slider>(name, parent);
        // The listener stays on the slider, so later changes to its value call onChange.
        slider.onValueChanged.AddListener(onChange);
        return slider;
    }

    /// <summary>
    /// Names count from 0, unlike Blanks, which counts from 1.
    /// </summary>
    ParticleSystem[] Particles(string name, int count, GameObject parent) =>
        Enumerable.Range(0, count).Select(i => Add<ParticleSystem>(name + "-" + i, parent)).ToArray();

    /// <summary>
    /// The sprite gets a name and nothing else.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };

    /// <summary>
    /// Blanks("coins", 3) gives coins-1, coins-2 and coins-3.
    /// </summary>
    static Sprite[] Blanks(string name, int count) => Enumerable.Range(1, count).Select(i => Blank(name + "-" + i)).ToArray();

    static T Asset<T>(string name) where T : ScriptableObject, new()
    {
        // Created through CreateInstance; the name set next is what Enemy, Area and Skill use to
        // label their assets.
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// The flags are copied as given. preparedValue is 1 only for prepared enemies, and
    /// abilityValue is 1 for leaders or defenders, so the orc gets abilityValue 1 and preparedValue
    /// 0.
    /// </summary>
    static CellContentEnemyScriptableObject Enemy(string name, int hp, int atk, bool boss = false, bool sleeping = false, bool leader = false, bool defender = false, bool prepared = false)
    {
        CellContentEnemyScriptableObject enemy = Asset<CellContentEnemyScriptableObject>(name);
        enemy.enemySprite = Blank(name);
        enemy.enemyHP = hp;
        enemy.enemyATK = atk;
        enemy.isBoss = boss;
        enemy.isSleeping = sleeping;
        enemy.isLeader = leader;
        enemy.isDefender = defender;
        enemy.isPrepared = prepared;
        enemy.preparedValue = prepared ? 1 : 0;
        enemy.abilityValue = leader || defender ? 1 : 0;
        return enemy;
    }

    static CellContentAreaEffectScriptableObject Area(CellContentAreaEffectScriptableObject.Type type, CellContentAreaEffectScriptableObject.Subtype subtype, int value)
    {
        // The asset name joins both enum names, while the sprite takes only the subtype name, so
        // areas with the same subtype share a sprite name.
        CellContentAreaEffectScriptableObject area = Asset<CellContentAreaEffectScriptableObject>(type + "-" + subtype);
        area.areaSprite = Blank(subtype.ToString());
        area.areaType = type;
        area.areaSubtype = subtype;
        area.effectValue = value;
        return area;
    }

    /// <summary>
    /// Skill("heal", 2, 0, 6, 2) gives manacost 2, damage 0, healing 6 and cooldown 2; the sprite
    /// takes the skill's name.
    /// </summary>
    static InventoryItemSkillScriptableObject Skill(string name, int manacost, int damage, int healing, int cooldown)
    {
        InventoryItemSkillScriptableObject skill = Asset<InventoryItemSkillScriptableObject>(name);
        skill.skillSprite = Blank(name);
        skill.skillManacost = manacost;
        skill.skillDamage = damage;
        skill.skillHealing = healing;
        skill.skillCooldown = cooldown;
        return skill;
    }
}
