/*
 * Runs one adventure on a single board. GenerateCellsField clears every Cell and builds an ordered
 * list of cards from the quest pools. It shuffles a copy of allCells, deals the cards onto it and
 * opens one leftover cell. GenerateNextLevelCellsField and ResetCellsField both lead into that
 * builder, the first after raising currentFloor. Each player-value method applies its change,
 * bounds it where a bound exists and ends by redrawing the HUD; the mana methods also refresh the
 * skill cards. Lose reads the run counters, writes the tier's record into GameManager and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using Assets.SimpleLocalization;

/// <summary>
/// The board and the run. Holds the player's values for the current adventure, builds every floor
/// of cells from the quest's content pools, and draws the adventure HUD, tooltip, combat text and
/// summary screen. The quest fields are copied in by AdventureStarter.ConfigureCellsManager.
/// </summary>
public class CellsManager : MonoBehaviour
{
    /// <summary>
    /// tier is 1-based: curtainSprites and GameManager's per-tier arrays are read at tier - 1, so
    /// tier 0 would index -1.
    /// </summary>
    [Header("Quest config: set by AdventureStarter.")]
    public int tier;
    /// <summary>
    /// Raised by one on each exit. It is compared with bossFloor, normalFloor and hardFloor to
    /// choose enemies and actions, and shown on the start cell and the summary.
    /// </summary>
    public int currentFloor;
    /// <summary>
    /// One of these is drawn at random for each cell's bottom on every build.
    /// </summary>
    public Sprite[] cellBottomSprite;
    public Sprite cellTopSprite;
    /// <summary>
    /// Optional: when empty, Pick returns null and each cell keeps the material it already had.
    /// </summary>
    public Material[] cellTopMaterials;

    /// <summary>
    /// Enemy pools by depth, chosen against normalFloor and hardFloor. An empty pool leaves its
    /// floors without ordinary enemies.
    /// </summary>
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
    /// <summary>
    /// Used instead of contentActions only when currentFloor equals bossFloor.
    /// </summary>
    public CellContentActionScriptableObject[] contentActionsBossFloor;
    public CellContentFortuneScriptableObject[] contentFortunes;

    public int bossFloor;
    public int normalFloor;
    public int hardFloor;
    /// <summary>
    /// Dealt as the first enemy on bossFloor and marked as a boss even if its own isBoss flag is
    /// off.
    /// </summary>
    public CellContentEnemyScriptableObject bossReference;

    /// <summary>
    /// Passed in pairs to the pickup components, which roll their amount from them.
    /// </summary>
    public int healthContentChance1;
    public int healthContentChance2;
    public int manaContentChance1;
    public int manaContentChance2;
    public int coinsContentChance1;
    public int coinsContentChance2;
    public int gemsContentChance1;
    public int gemsContentChance2;

    [Header("Player: set by AdventureStarter.")]
    public string playerName;
    public int playerHP;
    /// <summary>
    /// RestorePlayerHP keeps this at or below playerHP and DecrementPlayerHP at or above 0; Lose
    /// ends the run once it is 0 or less.
    /// </summary>
    public int playerHPCurrent;
    public int playerHPRecovery;
    public int playerEvasion;
    public int playerATKMin;
    public int playerATKMax;
    public int playerCriticalChance;
    public int playerCriticalDamage;
    public int playerMana;
    public int playerManaCurrent;
    public int playerSpellpower;
    public int playerLuck;
    /// <summary>
    /// Has no upper bound; DecrementPlayerArmor stops it at 0.
    /// </summary>
    public int playerArmorCurrent;

    [Header("Main references: set up in inspector.")]
    public Cell[] allCells;
    public InventoryItemSkill[] allSkillCards;
    public SoundManager soundManager;
    public VFXManager vfxManager;
    public CursorManager cursorManager;
    public TasksManager tasksManager;
    public GameManager gameManager;
    public SettingsPopupLite settingsPopupLite;
    public RetreatPopup retreatPopup;
    public DifficultyController difficultyController;
    public TutorialTooltipPopup tutorialTooltipPopup;

    [Header("References to UI: set up in inspector.")]
    public TextMeshProUGUI textHP;
    public TextMeshProUGUI textMana;
    public TextMeshProUGUI textATK;
    public TextMeshProUGUI textArmor;
    public TextMeshProUGUI textCoins;
    public TextMeshProUGUI textGems;
    public TextMeshProUGUI textExperience;

    public GameObject tooltip;
    public TextMeshProUGUI textTooltipHeader;
    public TextMeshProUGUI textTooltipDescription;

    public TextMeshProUGUI textCombat;

    public GameObject summaryScreen;
    public TextMeshProUGUI textSummaryFloor;
    public TextMeshProUGUI textSummaryExperience;
    public TextMeshProUGUI textSummaryCoins;
    public TextMeshProUGUI textSummaryGems;

    public SpriteRenderer fade;
    public SpriteRenderer artifactFade;
    public SpriteRenderer curtains;
    public Sprite[] curtainSprites;
    public Transform hpBar;

    // Seconds the mouse button has been held; the cards take a release above 0.3 as a tooltip
    // view rather than a click.
    [Header("Run state.")]
    public float dragTime;
    /// <summary>
    /// Run totals for the summary screen; Lose shows them and then sets them back to 0.
    /// </summary>
    public int summaryEXPGained;
    public int summaryCoinsCollected;
    public int summaryGemsCollected;

    void Update()
    {
        // A new press restarts the count and a held button adds each frame's time. After release
        // the value stays put, so a card's mouse-up handler can still read how long the press
        // lasted.
        if (Input.GetMouseButtonDown(0))
        {
            dragTime = 0f;
        }
        else if (Input.GetMouseButton(0))
        {
            dragTime += Time.deltaTime;
        }
    }

    // Tooltip and combat text

    public void ShowTooltip(string header, string description, Vector3 position)
    {
        tooltip.SetActive(true);
        // Both arguments are localization keys, looked up here, not display text.
        textTooltipHeader.text = LocalizationManager.Localize(header);
        textTooltipDescription.text = LocalizationManager.Localize(description);
        tooltip.transform.position = position;
    }

    public void HideTooltip()
    {
        tooltip.SetActive(false);
    }

    /// <summary>
    /// The text arrives already localized from the caller.
    /// </summary>
    public void ShowCombatText(string text, Vector3 position, Color color)
    {
        textCombat.text = text;
        textCombat.color = color;
        textCombat.gameObject.SetActive(true);
        textCombat.transform.position = position;
    }

    public void UpdateAdventureUI()
    {
        // HP, mana, ATK and armor are this run's values; coins, gems and experience are
        // GameManager's totals, which outlive the run.
        textHP.text = LocalizationManager.Localize("hud_hp", playerHPCurrent, playerHP);
        textMana.text = LocalizationManager.Localize("hud_mana", playerManaCurrent, playerMana);
        textATK.text = LocalizationManager.Localize("hud_atk", playerATKMin, playerATKMax);
        textArmor.text = LocalizationManager.Localize("hud_armor", playerArmorCurrent);
        textCoins.text = LocalizationManager.Localize("hud_coins", gameManager.playerCoins);
        textGems.text = LocalizationManager.Localize("hud_gems", gameManager.playerGems);
        textExperience.text = LocalizationManager.Localize("hud_experience", gameManager.playerExperience);
    }

    // Player values

    /// <summary>
    /// HP never rises above playerHP. A negative amount (class 5's potions) lowers HP instead; the
    /// caller then calls Lose. showText 1 (the Warlock drain) also shows the gain as combat text.
    /// </summary>
    public void RestorePlayerHP(int amount, int vfxId, int sfxId, int showText)
    {
        // Only the upper bound applies: 18 of 20 HP plus 5 gives 23, cut to 20.
        playerHPCurrent += amount;
        if (playerHPCurrent > playerHP)
        {
            playerHPCurrent = playerHP;
        }

        vfxManager.PlayOneShotVFX(hpBar.position, vfxId);
        soundManager.PlaySFX(sfxId);

        if (showText == 1)
        {
            // The text shows the amount asked for, not the amount gained after the cap: +5 even
            // when only 2 HP were missing.
            ShowCombatText("+" + amount, hpBar.position, new Color32(251, 243, 217, 255));
        }

        UpdateAdventureUI();
    }

    public void RestorePlayerMP(int amount)
    {
        // Capped at playerMana, so 8 of 10 plus 5 ends at 10.
        playerManaCurrent += amount;
        if (playerManaCurrent > playerMana)
        {
            playerManaCurrent = playerMana;
        }

        // A gain can make skills affordable again, so the cards are refreshed before the HUD.
        RefreshNotEnoughManaUI();
        UpdateAdventureUI();
    }

    public void DecrementPlayerHP(int amount)
    {
        // Stops at 0, so 3 HP minus 7 leaves 0. The run does not end here; a caller must call Lose
        // to check.
        playerHPCurrent -= amount;
        if (playerHPCurrent < 0)
        {
            playerHPCurrent = 0;
        }

        UpdateAdventureUI();
    }

    public void DecrementPlayerMP(int amount)
    {
        // Stops at 0 like HP, then refreshes the cards, since a skill may no longer be affordable.
        playerManaCurrent -= amount;
        if (playerManaCurrent < 0)
        {
            playerManaCurrent = 0;
        }

        RefreshNotEnoughManaUI();
        UpdateAdventureUI();
    }

    public void IncrementPlayerArmor(int amount)
    {
        playerArmorCurrent += amount;
        UpdateAdventureUI();
    }

    public void DecrementPlayerArmor(int amount)
    {
        // Armor alone stops at 0 here; nothing beyond it is passed on to HP.
        playerArmorCurrent -= amount;
        if (playerArmorCurrent < 0)
        {
            playerArmorCurrent = 0;
        }

        UpdateAdventureUI();
    }

    // Mana changed, so every card's not-enough-mana sign is cleared and worked out again.
    private void RefreshNotEnoughManaUI()
    {
        for (int i = 0; i < allSkillCards.Length; i++)
        {
            allSkillCards[i].ReleaseNotEnoughManaUI();
            allSkillCards[i].ActivateNotEnoughManaUI();
        }
    }

    // Run end

    /// <summary>
    /// Does nothing while the player has HP left. At 0 or less the run ends: the summary shows what
    /// this run gained, the tier's best score keeps the run's experience if higher, the adventure
    /// is no longer pending and the save is written. The summary counters then start again at 0.
    /// </summary>
    public void Lose()
    {
        // Callers may call this after any HP loss; while HP is above 0 it returns at once.
        if (playerHPCurrent > 0)
        {
            return;
        }

        // The summary reads the counters before they are cleared at the end of this method.
        summaryScreen.SetActive(true);
        textSummaryFloor.text = LocalizationManager.Localize("summary_floor", currentFloor);
        textSummaryExperience.text = LocalizationManager.Localize("summary_experience", summaryEXPGained);
        textSummaryCoins.text = LocalizationManager.Localize("summary_coins", summaryCoinsCollected);
        textSummaryGems.text = LocalizationManager.Localize("summary_gems", summaryGemsCollected);

        settingsPopupLite.HideSettingsButton();
        retreatPopup.HideRetreatButton();

        // Cleared before the save, so the next start of this tier counts as a new run.
        gameManager.isAdventurePending = false;
        // Example: a run with 120 experience replaces a stored best of 90 but not one of 150.
        if (summaryEXPGained > gameManager.adventureBestScore[tier - 1])
        {
            gameManager.adventureBestScore[tier - 1] = summaryEXPGained;
        }
        // One save writes both the cleared pending flag and any new best score.
        gameManager.SaveData();

        // Cleared only after the summary texts and the best-score check have used them.
        summaryEXPGained = 0;
        summaryCoinsCollected = 0;
        summaryGemsCollected = 0;
    }

    // Screen

    public void StartPlayingCorrectMusicTheme(int tier)
    {
        // The tier is passed straight through; SoundManager maps it to a theme.
        soundManager.PlayMusicTheme(tier);
    }

    public void ShowFade()
    {
        FadeOut(fade);
    }

    public void ShowArtifactFade()
    {
        FadeOut(artifactFade);
    }

    // The overlay starts fully opaque and fades to clear.
    private void FadeOut(SpriteRenderer overlay)
    {
        // Only alpha changes, to 1, keeping the overlay's color, so every call starts from fully
        // opaque.
        overlay.color = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 1f);
        // DOTween fades alpha to 0 over one second.
        overlay.DOFade(0f, 1f);
    }

    public void HideSummaryScreen()
    {
        summaryScreen.SetActive(false);
    }

    public void UpdateCurtains()
    {
        // curtainSprites needs one entry per tier, read at tier - 1.
        curtains.sprite = curtainSprites[tier - 1];
    }

    // Skill cards

    public void CreateSkillcards()
    {
        for (int i = 0; i < allSkillCards.Length; i++)
        {
            allSkillCards[i].CreateSkillCard();
        }
    }

    public void ResetSkills()
    {
        for (int i = 0; i < allSkillCards.Length; i++)
        {
            allSkillCards[i].ResetCooldown();
            allSkillCards[i].ReleaseSkillBlock();
            allSkillCards[i].isNextCastFree = false;
            allSkillCards[i].SendToRestOtherSkills();
        }

        // Run once after every card has been reset.
        RefreshNotEnoughManaUI();
    }

    // Field

    /// <summary>
    /// Builds the current floor. Cards are listed in order of importance (exit, enemies, the
    /// single cards, pickups) and dealt onto shuffled cells; a board too small for all of them
    /// drops the last ones, always keeping one empty cell, which opens as the floor's start.
    /// On bossFloor the first enemy is bossReference; on other floors the first enemy carries the
    /// key.
    /// </summary>
    public void GenerateCellsField()
    {
        // Every cell is cleared and redrawn first, so nothing from the last floor carries over.
        for (int i = 0; i < allCells.Length; i++)
        {
            allCells[i].ResetCell();
            allCells[i].cellBottom.GetComponent<SpriteRenderer>().sprite = Pick(cellBottomSprite);
            allCells[i].cellTop.GetComponent<SpriteRenderer>().sprite = cellTopSprite;

            Material material = Pick(cellTopMaterials);
            if (material != null)
            {
                // Reading .material after assigning it gives this renderer's own material
                // instance, so _Progress set on it affects only this cell.
                allCells[i].cellTop.GetComponent<SpriteRenderer>().material = material;
                // The new material starts fully covered, as ResetCell left the old one.
                allCells[i].cellTop.GetComponent<SpriteRenderer>().material.SetFloat("_Progress", 1f);
            }
        }

        bool isBossFloor = currentFloor == bossFloor;
        // Example with normalFloor 4 and hardFloor 8: floor 3 draws from contentEnemies1, floor 6
        // from contentEnemies2, floor 8 and later from contentEnemies3.
        CellContentEnemyScriptableObject[] enemies = currentFloor < normalFloor ? contentEnemies1
            : currentFloor < hardFloor ? contentEnemies2 : contentEnemies3;

        // List order is priority order and decides which cards are dropped when the board runs
        // short. With every pool filled it holds 19 cards: exit, 3 enemies, 8 single cards, two
        // sets of health, mana and coins, and gems.
        List<(Cell.contentType type, ScriptableObject asset)> cards = new List<(Cell.contentType, ScriptableObject)>();
        cards.Add((Cell.contentType.Exit, null));
        for (int i = 0; i < 3; i++)
        {
            // On the boss floor only slot 0 is the boss; the other two still come from the floor's
            // pool. A null boss reference or an empty pool just means fewer enemies.
            ScriptableObject enemy = isBossFloor && i == 0 ? bossReference : Pick(enemies);
            if (enemy != null)
            {
                cards.Add((Cell.contentType.Enemy, enemy));
            }
        }
        AddCard(cards, Cell.contentType.Event, Pick(contentEvents));
        AddCard(cards, Cell.contentType.Trap, Pick(contentTraps));
        AddCard(cards, Cell.contentType.Note, Pick(contentNotes));
        AddCard(cards, Cell.contentType.Shrine, Pick(contentShrines));
        AddCard(cards, Cell.contentType.Skill, Pick(contentSkills));
        AddCard(cards, Cell.contentType.AreaEffect, Pick(contentAreaEffects));
        AddCard(cards, Cell.contentType.Action, Pick(isBossFloor ? contentActionsBossFloor : contentActions));
        AddCard(cards, Cell.contentType.Fortune, Pick(contentFortunes));
        // Interleaved, so cuts from the end drop gems first, then the second coins, mana and
        // health in turn, and one of each stays.
        for (int i = 0; i < 2; i++)
        {
            cards.Add((Cell.contentType.Health, null));
            cards.Add((Cell.contentType.Mana, null));
            cards.Add((Cell.contentType.Coins, null));
        }
        cards.Add((Cell.contentType.Gems, null));

        // Fisher-Yates shuffle of the cells.
        Cell[] cells = (Cell[])allCells.Clone();
        // Fisher-Yates over the copy: int Random.Range excludes its maximum, so j runs from 0 to i
        // inclusive.
        for (int i = cells.Length - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            Cell swap = cells[i];
            cells[i] = cells[j];
            cells[j] = swap;
        }

        // One cell must stay empty for the start. Example: 19 cards on 16 cells gives count 15, so
        // cards 0 to 14 are dealt: exit, enemies, single cards and the first health, mana and
        // coins. The rest are dropped. On 25 cells all 19 are dealt.
        int count = cards.Count < cells.Length ? cards.Count : cells.Length - 1;
        // On the boss floor the key counts as already placed, so no enemy carries it; on other
        // floors only the first enemy dealt gets hasKey.
        bool isKeyPlaced = isBossFloor;
        for (int i = 0; i < count; i++)
        {
            if (cards[i].type == Cell.contentType.Enemy)
            {
                PlaceEnemy(cells[i], (CellContentEnemyScriptableObject)cards[i].asset, !isKeyPlaced);
                isKeyPlaced = true;
            }
            else
            {
                PlaceCard(cells[i], cards[i].type, cards[i].asset);
            }
        }

        // The first cell left empty is the floor's start: it opens as a click would.
        if (count >= 0 && count < cells.Length)
        {
            // count is the index of the first undealt cell: 19 on a 25-cell board, 15 on a 16-cell
            // one. An empty board gives -1, so no cell opens.
            cells[count].OpenCell();
            cells[count].textCurrentFloor.text = LocalizationManager.Localize("gameplay_floor", currentFloor);
        }

        tutorialTooltipPopup.Prime();
        UpdateAdventureUI();
    }

    public void GenerateNextLevelCellsField()
    {
        // The floor rises before the record check and the build, so the field is built for the new
        // floor.
        currentFloor += 1;

        // Saves only on a new best: reaching floor 6 with a stored best of 5 writes 6; reaching
        // floor 4 writes nothing.
        if (currentFloor > gameManager.adventureBestFloor[tier - 1])
        {
            gameManager.adventureBestFloor[tier - 1] = currentFloor;
            gameManager.SaveData();
        }

        GenerateCellsField();
    }

    public void ResetCellsField()
    {
        // Rebuilds the current floor with new random content; currentFloor and the best floor stay
        // as they are.
        GenerateCellsField();
    }

    // An array's random entry, or null when the array is missing or empty.
    private static T Pick<T>(T[] pool) where T : class
    {
        // Every pool draw goes through here, so an unset or empty pool just leaves that card off
        // the floor.
        if (pool == null || pool.Length == 0)
        {
            return null;
        }

        // int Random.Range excludes its upper bound, so the index runs from 0 to Length - 1.
        return pool[UnityEngine.Random.Range(0, pool.Length)];
    }

    // A card from an empty pool is left out.
    private static void AddCard(List<(Cell.contentType, ScriptableObject)> cards, Cell.contentType type, ScriptableObject asset)
    {
        if (asset != null)
        {
            cards.Add((type, asset));
        }
    }

    private void PlaceEnemy(Cell cell, CellContentEnemyScriptableObject asset, bool hasKey)
    {
        // Every value is copied from the asset onto the cell's own component, so damage taken in
        // play changes only the component.
        cell.cellContentType = Cell.contentType.Enemy;
        cell.cellContentEnemy.SetActive(true);

        CellContentEnemy enemy = cell.cellContentEnemy.GetComponent<CellContentEnemy>();
        enemy.enemySpriteRenderer.sprite = asset.enemySprite;
        enemy.enemyHP = asset.enemyHP;
        enemy.enemyATK = asset.enemyATK;
        // The boss reference counts as a boss whatever its asset flag says.
        enemy.isBoss = asset.isBoss || asset == bossReference;
        enemy.isSleeping = asset.isSleeping;
        enemy.isPrepared = asset.isPrepared;
        enemy.preparedValue = asset.preparedValue;
        enemy.isLeader = asset.isLeader;
        enemy.isDefender = asset.isDefender;
        enemy.abilityValue = asset.abilityValue;
        // Cleared because each cell keeps the same enemy component from floor to floor.
        enemy.isMarkedByWarlock = false;
        enemy.hasKey = hasKey;

        // Hard difficulty makes every enemy tougher.
        if (difficultyController.difficulty == 1)
        {
            // Boosts are added after the copy: an asset with 10 HP and a health boost of 3 gives
            // 13 on hard, and the asset keeps 10.
            enemy.enemyHP += difficultyController.diffcultyEnemiesHealthBoost;
            enemy.enemyATK += difficultyController.difficultyEnemiesAttackBoost;
        }

        // Runs last so the card shows the boosted values.
        enemy.UpdateEnemyContentUI();
    }

    private void PlaceCard(Cell cell, Cell.contentType type, ScriptableObject asset)
    {
        // Type and asset were paired when the card list was built, so each cast below matches the
        // asset's class.
        cell.cellContentType = type;

        switch (type)
        {
            case Cell.contentType.Exit:
                cell.cellContentExit.SetActive(true);
                // Every exit dealt starts locked, whatever state its component was left in on the
                // last floor.
                cell.cellContentExit.GetComponent<CellContentExit>().Lock();
                break;

            case Cell.contentType.Event:
                CellContentEventScriptableObject eventAsset = (CellContentEventScriptableObject)asset;
                cell.cellContentEvent.SetActive(true);
                cell.cellContentEvent.GetComponent<SpriteRenderer>().sprite = eventAsset.eventSprite;
                cell.cellContentEvent.GetComponent<CellContentEvent>().eventDifficulty = eventAsset.eventDifficulty;
                break;

            case Cell.contentType.Trap:
                CellContentTrapScriptableObject trapAsset = (CellContentTrapScriptableObject)asset;
                cell.cellContentTrap.SetActive(true);
                CellContentTrap trap = cell.cellContentTrap.GetComponent<CellContentTrap>();
                trap.trapName = trapAsset.trapName;
                trap.trapDescription = trapAsset.trapDescription;
                trap.trapCellContentSprite = trapAsset.trapCellContentSprite;
                // This cast and the similar ones below go through int, so the asset's enum and the
                // component's enum must list their members in the same order.
                trap.trapType = (CellContentTrap.Type)(int)trapAsset.trapType;
                trap.trapPenaltyValue = trapAsset.trapPenaltyValue;
                trap.trapManacost = trapAsset.trapManacost;
                trap.trapSpriteRenderer.sprite = trapAsset.trapCellContentSprite;
                trap.textTrapManacost.text = trap.trapManacost.ToString();
                break;

            case Cell.contentType.Note:
                CellContentNoteScriptableObject noteAsset = (CellContentNoteScriptableObject)asset;
                cell.cellContentNote.SetActive(true);
                CellContentNote note = cell.cellContentNote.GetComponent<CellContentNote>();
                note.noteName = noteAsset.noteName;
                note.noteDescription = noteAsset.noteDescription;
                note.rewardExperienceValue = noteAsset.rewardExperienceValue;
                break;

            case Cell.contentType.Shrine:
                cell.cellContentShrine.SetActive(true);
                cell.cellContentShrine.GetComponent<SpriteRenderer>().sprite = ((CellContentShrineScriptableObject)asset).shrineSprite;
                break;

            case Cell.contentType.Skill:
                cell.cellContentSkill.SetActive(true);
                // Only the sprite is shown here; no other value of the skill asset is copied onto
                // the cell.
                cell.cellContentSkill.GetComponent<SpriteRenderer>().sprite = ((InventoryItemSkillScriptableObject)asset).skillSprite;
                break;

            case Cell.contentType.AreaEffect:
                CellContentAreaEffectScriptableObject areaAsset = (CellContentAreaEffectScriptableObject)asset;
                cell.cellContentAreaEffect.SetActive(true);
                CellContentAreaEffect area = cell.cellContentAreaEffect.GetComponent<CellContentAreaEffect>();
                area.spriteRendererCardArea.sprite = areaAsset.areaSprite;
                area.areaType = (CellContentAreaEffect.Type)(int)areaAsset.areaType;
                area.areaSubtype = (CellContentAreaEffect.Subtype)(int)areaAsset.areaSubtype;
                area.effectValue = areaAsset.effectValue;
                break;

            case Cell.contentType.Action:
                CellContentActionScriptableObject actionAsset = (CellContentActionScriptableObject)asset;
                cell.cellContentAction.SetActive(true);
                CellContentAction action = cell.cellContentAction.GetComponent<CellContentAction>();
                action.actionHeader = actionAsset.actionHeader;
                action.actionDescription = actionAsset.actionDescription;
                action.powerValue = actionAsset.powerValue;
                action.powerValueExtra = actionAsset.powerValueExtra;
                action.actionType = (CellContentAction.Type)(int)actionAsset.actionType;
                action.actionSprite = actionAsset.actionSprite;
                action.spriteRendererCardAction.sprite = actionAsset.actionSprite;
                break;

            case Cell.contentType.Fortune:
                CellContentFortuneScriptableObject fortuneAsset = (CellContentFortuneScriptableObject)asset;
                cell.cellContentFortune.SetActive(true);
                CellContentFortune fortune = cell.cellContentFortune.GetComponent<CellContentFortune>();
                fortune.fortuneHeader = fortuneAsset.fortuneHeader;
                fortune.fortuneDescription = fortuneAsset.fortuneDescription;
                fortune.powerValue = fortuneAsset.powerValue;
                fortune.fortuneType = (CellContentFortune.Type)(int)fortuneAsset.fortuneType;
                fortune.fortuneSprite = fortuneAsset.fortuneSprite;
                fortune.spriteRendererCardFortune.sprite = fortuneAsset.fortuneSprite;
                break;

            case Cell.contentType.Health:
                cell.cellContentHealth.SetActive(true);
                // Each pickup rolls its own amount from the two chance values, once per build.
                cell.cellContentHealth.GetComponent<CellContentHealth>().GenerateHealthAmount(healthContentChance1, healthContentChance2);
                break;

            case Cell.contentType.Mana:
                cell.cellContentMana.SetActive(true);
                cell.cellContentMana.GetComponent<CellContentMana>().GenerateManaAmount(manaContentChance1, manaContentChance2);
                break;

            case Cell.contentType.Coins:
                cell.cellContentCoins.SetActive(true);
                cell.cellContentCoins.GetComponent<CellContentCoins>().GenerateCoinsAmount(coinsContentChance1, coinsContentChance2);
                break;

            case Cell.contentType.Gems:
                cell.cellContentGems.SetActive(true);
                cell.cellContentGems.GetComponent<CellContentGems>().GenerateGemsAmount(gemsContentChance1, gemsContentChance2);
                break;
        }
    }
}
