/*
 * Checks each kind of card the board deals: actions, traps, fortunes, the exit key, the boss's
 * quest item and enemy abilities. Two entry paths narrow node-1's pools through BoardRun.Start.
 * Pools narrows the trap, fortune and area pools and sets the class. Use narrows the action pool,
 * reveals the action, runs an optional setup on the live session and then clicks the card. Each
 * test sets fields by hand and then reads numbers, texts and colours. A refused card shows a
 * combat text such as "Blocked", "Find the exit first" or "Not enough mana" and stays on the
 * board.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using T = Cell.contentType;

public class CardTests
{
    /// <summary>
    /// These are the two mana text colours the tests compare against. The Color32 values are
    /// converted to Color so that Equals can be used on textCardMana.color.
    /// </summary>
    static readonly Color Light = new Color32(251, 243, 217, 255);
    static readonly Color Red = new Color32(255, 24, 0, 255);

    /// <summary>
    /// A null argument leaves that pool as dealt. The class id defaults to 1 and is set on the game
    /// manager before the node is clicked.
    /// </summary>
    static Session Pools(string trap = null, string fortune = null, string area = null, int classId = 1) => BoardRun.Start(n =>
    {
        n.gameManager.playerClassId = classId;
        if (trap != null) n.contentTraps = BoardRun.Only(n.contentTraps, trap);
        if (fortune != null) n.contentFortunes = BoardRun.Only(n.contentFortunes, fortune);
        if (area != null) n.contentAreaEffects = BoardRun.Only(n.contentAreaEffects, area);
    });

    /// <summary>
    /// A run whose action card is of the type: opened, set up by before, then clicked.
    /// </summary>
    static Session Use(string type, Action<Session> before = null)
    {
        Session game = BoardRun.Start(n => n.contentActions = BoardRun.Only(n.contentActions, type));
        Cell action = BoardRun.Reveal(game, T.Action);
        // The setup runs after the action is revealed and before it is clicked, so it can open
        // other cells or set values that the action then reads.
        before?.Invoke(game);
        BoardRun.Click(game, action);
        return game;
    }

    /// <summary>
    /// Used is true once no cell of Action type is left on the board.
    /// </summary>
    static bool Used(Session game) => BoardRun.Cells(game, T.Action).Length == 0;

    static string Combat(Session game) => game.scene.cellsManager.textCombat.text;

    static CellContentEnemy[] OpenEnemies(Session game, int count, int hp)
    {
        // Opens the first count enemy cells in scene order and returns their enemy components.
        CellContentEnemy[] enemies = BoardRun.Cells(game, T.Enemy).Take(count).Select(c => { Fixture.Open(game, c); return BoardRun.Enemy(c); }).ToArray();
        // HP is set after opening, so anything applied to the enemy when it opened is overwritten
        // with the same starting value.
        foreach (CellContentEnemy e in enemies) e.enemyHP = hp;
        return enemies;
    }

    // Actions

    [Fact]
    public void AShieldCardGivesArmorAndIsUsedUp()
    {
        Session game = Use("IncreasePlayerArmor");
        // The shield card's armor shows as 3, and afterwards no cell shows an active action
        // object.
        Assert.Equal("Armor 3", game.scene.cellsManager.textArmor.text);
        Assert.True(Used(game));
        Assert.DoesNotContain(game.scene.cells, c => c.cellContentAction.activeSelf);
    }

    [Fact]
    public void ActionsOnThePlayerTheSkillsAndThePickups()
    {
        Session game = Use("IncreasePlayerExperience");
        // The experience card adds 10 both to the player's total and to the run summary.
        Assert.Equal((10, 10), (game.scene.gameManager.playerExperience, game.scene.cellsManager.summaryEXPGained));

        // Exactly one card gets the free flag, and its cost drops to 0, shown as "-0".
        InventoryItemSkill free = Assert.Single(Use("RandomSpellFree").scene.cellsManager.allSkillCards, k => k.isNextCastFree);
        Assert.Equal((0, "-0"), (free.skillManacost, free.textCardMana.text));

        game = Use("RandomSpellCooldown", g => g.scene.cellsManager.allSkillCards[1].skillCooldownCurrent = 2);
        // The cooldown of 2 set on card 1 before the click is reset to 0.
        Assert.Equal(0, game.scene.cellsManager.allSkillCards[1].skillCooldownCurrent);

        game = Use("RandomSpellDiscard", g => (g.scene.cellsManager.playerHPCurrent, g.scene.cellsManager.playerManaCurrent) = (20, 5));
        CellsManager cm = game.scene.cellsManager;
        // Discarding heals 20 → 25 HP and 5 → 8 mana.
        Assert.Equal((25, 8), (cm.playerHPCurrent, cm.playerManaCurrent));
        // Discarding leaves exactly one empty slot, with reference id 0.
        Assert.Equal(0, Assert.Single(cm.allSkillCards, k => k.referenceSkill == null).skillReferenceID);

        CellContentHealth health = null;
        Use("IncreaseHealthPotions", g => { health = BoardRun.Reveal(g, T.Health).cellContentHealth.GetComponent<CellContentHealth>(); health.healthAmount = 5; });
        // A potion revealed during setup has its amount doubled, 5 → 10, and its label is updated
        // to match.
        Assert.Equal((10, "+10"), (health.healthAmount, health.textHealthAmount.text));

        CellContentMana mana = null;
        Use("IncreaseManaPotions", g => { mana = BoardRun.Reveal(g, T.Mana).cellContentMana.GetComponent<CellContentMana>(); mana.manaAmount = 3; });
        // A mana potion set to 3 doubles to 6 in the same way.
        Assert.Equal((6, "+6"), (mana.manaAmount, mana.textManaAmount.text));

        (CellContentCoins coins, CellContentGems gems) = (null, null);
        Use("IncreaseGemsCoins", g =>
        {
            coins = BoardRun.Reveal(g, T.Coins).cellContentCoins.GetComponent<CellContentCoins>();
            gems = BoardRun.Reveal(g, T.Gems).cellContentGems.GetComponent<CellContentGems>();
            (coins.coinsAmount, gems.gemsAmount) = (4, 1);
        });
        // Coins 4 → 8 and gems 1 → 2, read from the labels.
        Assert.Equal(("+8", "+2"), (coins.textCoinsAmount.text, gems.textGemsAmount.text));
    }

    [Fact]
    public void ActionsOnEnemiesAndTraps()
    {
        CellContentEnemy[] hit = null;
        Use("DealRandomDamage", g => hit = OpenEnemies(g, 1, 10));
        // A random hit takes 4: 10 → 6.
        Assert.Equal(6, hit[0].enemyHP);

        Use("RandomEnemySilence", g => { hit = OpenEnemies(g, 1, 10); hit[0].isLeader = hit[0].isDefender = hit[0].isPrepared = true; });
        // Silence clears all three ability flags at once.
        Assert.False(hit[0].isLeader || hit[0].isDefender || hit[0].isPrepared);

        Session game = Use("DealAOEDamage", g => hit = OpenEnemies(g, 2, 10));
        // The area hit takes 5 from each of two enemies: 10 → 5.
        Assert.All(hit, e => Assert.Equal(5, e.enemyHP));
        // After the area hit, every skill slot is empty with reference id 0.
        Assert.All(game.scene.cellsManager.allSkillCards, k => Assert.True(k.referenceSkill == null && k.skillReferenceID == 0));

        Cell trap = null;
        Use("RandomTrapDisarm", g => trap = BoardRun.Reveal(g, T.Trap));
        Assert.Equal(T.Empty, trap.cellContentType);
        // Disarming turns the trap cell Empty and hides the trap object.
        Assert.False(trap.cellContentTrap.activeSelf);
    }

    [Fact]
    public void FloorActionsGoDownOrDealTheFloorAgainWithHealing()
    {
        // The next-floor card moves the run from floor 1 to 2.
        Assert.Equal(2, Use("GenerateNextFloor").scene.cellsManager.currentFloor);

        Session game = Use("ReloadCurrentFloor", g => (g.scene.cellsManager.playerHPCurrent, g.scene.cellsManager.playerManaCurrent) = (20, 5));
        CellsManager cm = game.scene.cellsManager;
        // Reloading keeps floor 1 but heals 20 → 25 HP and 5 → 8 mana.
        Assert.Equal((1, 25, 8), (cm.currentFloor, cm.playerHPCurrent, cm.playerManaCurrent));
        // After the reload exactly one cell is open again, the same as a freshly dealt floor.
        Assert.Equal("Floor 1", Assert.Single(game.scene.cells, c => c.isOpen).textCurrentFloor.text);
    }

    [Fact]
    public void ActionsRefusedStayOnTheBoard()
    {
        Session game = BoardRun.Start(n => n.contentActions = BoardRun.Only(n.contentActions, "UnlockExitCard"));
        Cell action = BoardRun.Reveal(game, T.Action);
        BoardRun.Click(game, action);
        // The unlock card is refused while no exit is open and stays on the board.
        Assert.Equal("Find the exit first", Combat(game));
        Assert.False(Used(game));
        Cell exit = BoardRun.Reveal(game, T.Exit);
        BoardRun.Click(game, action);
        Assert.False(exit.cellContentExit.GetComponent<CellContentExit>().isLocked);
        // Once the exit is revealed, the same card unlocks it and is used up.
        Assert.True(Used(game));

        game = Use("RandomSpellDiscard", g => { foreach (InventoryItemSkill k in g.scene.cellsManager.allSkillCards) k.referenceSkill = null; });
        // Discarding with every slot already empty is refused.
        Assert.Equal("Blocked", Combat(game));
        Assert.False(Used(game));

        CellContentEnemy[] enemy = null;
        game = Use("DealAOEDamage", g => { enemy = OpenEnemies(g, 1, 10); g.scene.cellsManager.allSkillCards[2].referenceSkill = null; });
        // With only slot 2 emptied, the area hit is refused: the enemy keeps 10 HP.
        Assert.Equal(("Blocked", 10), (Combat(game), enemy[0].enemyHP));
        Assert.False(Used(game));
        // Slot 0 keeps its skill, unlike the successful area hit above, which emptied every slot.
        Assert.NotNull(game.scene.cellsManager.allSkillCards[0].referenceSkill);
    }

    [Fact]
    public void ALongPressOnAnActionOnlyShowsItsTooltip()
    {
        Session game = BoardRun.Start(n => n.contentActions = BoardRun.Only(n.contentActions, "IncreasePlayerArmor"));
        Cell action = BoardRun.Reveal(game, T.Action);
        // Holding for 0.5 returns the tooltip text, which starts with the card's name.
        Assert.StartsWith("tooltip: Shield | ", game.Run("hold " + action.name + " 0.5"));
        Assert.False(game.scene.cellsManager.tooltip.activeSelf);
        // After the hold the tooltip is hidden again, and the shield has given no armor and is not
        // used up.
        Assert.Equal(0, game.scene.cellsManager.playerArmorCurrent);
        Assert.False(Used(game));
    }

    // Traps

    [Fact]
    public void ABattleCryTrapRaisesEnemyAttackUntilRemovedForMana()
    {
        Session game = Pools(trap: "enemyAttackIncrease");
        int[] attack = BoardRun.Enemies(game).Select(e => e.enemyATK).ToArray();
        Cell trap = BoardRun.Reveal(game, T.Trap);
        // Revealing the trap raises every enemy's attack by 1.
        Assert.Equal(attack.Select(a => a + 1), BoardRun.Enemies(game).Select(e => e.enemyATK));

        BoardRun.Click(game, trap);
        Assert.Equal(attack, BoardRun.Enemies(game).Select(e => e.enemyATK));
        // Removing the trap puts attack back and costs 2 mana, 10 → 8.
        Assert.Equal(8, game.scene.cellsManager.playerManaCurrent);
        Assert.Equal(T.Empty, trap.cellContentType);
        // A removed trap leaves an Empty cell and its trap object is hidden.
        Assert.False(trap.cellContentTrap.activeSelf);
    }

    [Fact]
    public void RemovingEnemyTrapsStopsAttackAtZeroAndHealthAtOne()
    {
        Session game = Pools(trap: "enemyAttackIncrease");
        Cell trap = BoardRun.Reveal(game, T.Trap);
        BoardRun.Enemies(game)[0].enemyATK = 0;
        BoardRun.Click(game, trap);
        // An attack set to 0 before removal stays at 0 instead of going to −1.
        Assert.Equal(0, BoardRun.Enemies(game)[0].enemyATK);

        game = Pools(trap: "enemyHealthIncrease");
        int[] hp = BoardRun.Enemies(game).Select(e => e.enemyHP).ToArray();
        trap = BoardRun.Reveal(game, T.Trap);
        // The health trap adds 1 HP to each enemy when revealed.
        Assert.Equal(hp.Select(h => h + 1), BoardRun.Enemies(game).Select(e => e.enemyHP));
        BoardRun.Enemies(game)[0].enemyHP = 1;
        BoardRun.Click(game, trap);
        // On removal an enemy at 1 HP stays at 1, while the others return to their dealt HP.
        Assert.Equal(new[] { 1 }.Concat(hp.Skip(1)), BoardRun.Enemies(game).Select(e => e.enemyHP));
    }

    [Fact]
    public void SkillBlockAndSpoiledHealthTrapsAreUndoneOnRemoval()
    {
        Session game = Pools(trap: "skillsUseBlock");
        Cell trap = BoardRun.Reveal(game, T.Trap);
        // Revealing the trap blocks every skill card and shows its blocked sign.
        Assert.All(game.scene.cellsManager.allSkillCards, k => Assert.True(k.isBlocked && k.blockedSign.activeSelf));
        BoardRun.Click(game, trap);
        // Removing the trap clears both the flag and the sign on every card.
        Assert.All(game.scene.cellsManager.allSkillCards, k => Assert.False(k.isBlocked || k.blockedSign.activeSelf));

        // Class 5's potions harm: the spoiling flips them the other way.
        foreach (int classId in new[] { 1, 5 })
        {
            game = Pools(trap: "spoilHealthConsumables", classId: classId);
            CellContentHealth[] potions = BoardRun.Cells(game, T.Health).Select(c => c.cellContentHealth.GetComponent<CellContentHealth>()).ToArray();
            int[] amounts = potions.Select(p => p.healthAmount).ToArray();
            trap = BoardRun.Reveal(game, T.Trap);
            // Revealing the trap negates each potion's amount.
            Assert.Equal(amounts.Select(a => -a), potions.Select(p => p.healthAmount));
            BoardRun.Click(game, trap);
            // Removing the trap restores each potion's dealt amount.
            Assert.Equal(amounts, potions.Select(p => p.healthAmount));
        }
    }

    [Fact]
    public void RemovingTheManaCostTrapRestoresCostsAndColoursByClass()
    {
        // fireball costs 3, heal 2 (3 here, as a class bonus would leave it), spark 1
        foreach ((int classId, bool[] light) in new[] { (1, new[] { true, false, true }), (2, new[] { false, false, true }), (3, new[] { true, true, true }) })
        {
            Session game = Pools(trap: "skillsManacostIncrease", classId: classId);
            InventoryItemSkill[] cards = game.scene.cellsManager.allSkillCards;
            // Card 1 is set to 3 by hand before the trap is revealed.
            cards[1].skillManacost = 3;
            Cell trap = BoardRun.Reveal(game, T.Trap);
            // The trap adds 1 to each cost, 3, 3, 1 → 4, 4, 2, and turns every mana text red.
            Assert.Equal(new[] { 4, 4, 2 }, cards.Select(k => k.skillManacost));
            Assert.All(cards, k => Assert.Equal(Red, k.textCardMana.color));

            BoardRun.Click(game, trap);
            Assert.Equal(new[] { "-3", "-3", "-1" }, cards.Select(k => k.textCardMana.text));
            // The restored texts are the same for every class, but which cards go back to Light
            // depends on the class.
            Assert.Equal(light, cards.Select(k => k.textCardMana.color.Equals(Light)));
        }
    }

    [Fact]
    public void TheWeaknessTrapStopsAttackAtOneAndItsRemovalKeepsTheBladeFortune()
    {
        Session game = Pools(trap: "decreasePlayerAttack", fortune: "IncreasePlayerAttack");
        CellsManager cm = game.scene.cellsManager;
        // The blade fortune is revealed first, so its raise is already in place when the trap
        // opens.
        BoardRun.Reveal(game, T.Fortune);
        Cell trap = Fixture.First(game, T.Trap);
        // The penalty is set to 9 before opening. Attack stops at 1, shown as "ATK 1-1".
        trap.cellContentTrap.GetComponent<CellContentTrap>().trapPenaltyValue = 9;
        Fixture.Open(game, trap);
        Assert.Equal("ATK 1-1", cm.textATK.text);

        BoardRun.Click(game, trap);
        // Removing the trap returns attack to 4-6, the value that includes the fortune's raise.
        Assert.Equal("ATK 4-6", cm.textATK.text);
    }

    [Fact]
    public void TrapRemovalIsRefusedShortOfManaOrUnderATrapsAreaWithOneRejection()
    {
        Session game = Pools(trap: "attackEnemyMiss");
        CellsManager cm = game.scene.cellsManager;
        Cell trap = BoardRun.Reveal(game, T.Trap);
        cm.playerManaCurrent = 1;
        BoardRun.Click(game, trap);
        // With 1 mana the removal is refused and the trap stays.
        Assert.Equal(("Not enough mana", T.Trap), (Combat(game), trap.cellContentType));
        cm.playerManaCurrent = 2;
        BoardRun.Click(game, trap);
        // Exactly 2 mana is enough, and it leaves 0.
        Assert.Equal((0, T.Empty), (cm.playerManaCurrent, trap.cellContentType));

        game = Pools(trap: "attackEnemyMiss", area: "Negative-Traps");
        cm = game.scene.cellsManager;
        trap = BoardRun.Reveal(game, T.Trap);
        BoardRun.Reveal(game, T.AreaEffect);
        BoardRun.Click(game, trap);
        // With the Negative-Traps area open, removal is refused before any mana is taken: mana
        // stays at 10.
        Assert.Equal(("Blocked", 10, T.Trap), (Combat(game), cm.playerManaCurrent, trap.cellContentType));
        cm.playerManaCurrent = 1;
        cm.textCombat.text = "";
        // The combat text is cleared and mana is set short, yet the second click still reports
        // "Blocked" rather than "Not enough mana", so the area refusal comes first.
        BoardRun.Click(game, trap);
        Assert.Equal(("Blocked", T.Trap), (Combat(game), trap.cellContentType));
    }

    // Fortunes

    [Fact]
    public void ABladeFortuneRaisesAttackOnRevealAndAClickChangesNothing()
    {
        Session game = Pools(fortune: "IncreasePlayerAttack");
        Cell fortune = BoardRun.Reveal(game, T.Fortune);
        Assert.Equal("ATK 4-6", game.scene.cellsManager.textATK.text);
        BoardRun.Click(game, fortune);
        // A second click on the blade fortune changes nothing and the card stays on the board.
        Assert.Equal(("ATK 4-6", T.Fortune), (game.scene.cellsManager.textATK.text, fortune.cellContentType));
    }

    [Fact]
    public void OneShotFortunesOnReveal()
    {
        Session game = Pools(fortune: "RevealAllCards");
        BoardRun.Reveal(game, T.Fortune);
        // The fortune puts a reveal icon on every closed enemy.
        Assert.All(BoardRun.Cells(game, T.Enemy), c => Assert.Equal("reveal-enemy", c.spriteRendererRevealIcon.sprite.name));
        // The note gets no reveal icon.
        Assert.Null(Fixture.First(game, T.Note).spriteRendererRevealIcon.sprite);
        Cell exit = Fixture.First(game, T.Exit);
        Assert.Equal("reveal-exit", exit.spriteRendererRevealIcon.sprite.name);
        Fixture.Open(game, exit);
        // Opening the exit removes the reveal icon shown on it.
        Assert.Null(exit.spriteRendererRevealIcon.sprite);

        game = Pools(fortune: "IncreasePlayerSpellpower");
        BoardRun.Reveal(game, T.Fortune);
        InventoryItemSkill[] cards = game.scene.cellsManager.allSkillCards;
        // The spellpower fortune updates the main texts of all three cards: fireball damage 6,
        // heal 7 and the third card 2.
        Assert.Equal(new[] { "6", "7", "2" }, cards.Select(k => k.textCardMain.text));
        Assert.Equal((6, 7), (cards[0].skillDamage, cards[1].skillHealing));

        game = Pools(fortune: "IncreasePlayerLuck");
        BoardRun.Reveal(game, T.Fortune);
        // The luck fortune sets the event's difficulty to 2.
        Assert.Equal(2, Fixture.First(game, T.Event).cellContentEvent.GetComponent<CellContentEvent>().eventDifficulty);

        game = Pools(fortune: "IncreasePlayerCriticalChance");
        BoardRun.Reveal(game, T.Fortune);
        // The critical fortune sets critical chance to 10.
        Assert.Equal(10, game.scene.cellsManager.playerCriticalChance);
    }

    [Fact]
    public void DetectiveShowsTheKeyOfAnEnemyRevealedLaterAndAFortunePaysPerKill()
    {
        Session game = Pools(fortune: "KeyIsVisible");
        BoardRun.Reveal(game, T.Fortune);
        Cell[] enemies = BoardRun.Cells(game, T.Enemy);
        foreach (Cell c in enemies) Fixture.Open(game, c);
        // Enemies opened after the fortune show the key icon only on the carrier.
        Assert.All(enemies, c => Assert.Equal(BoardRun.Enemy(c).hasKey, BoardRun.Enemy(c).enemyKeyIcon.activeSelf));

        game = Pools(fortune: "ManaPerKill");
        BoardRun.Reveal(game, T.Fortune);
        Cell enemy = BoardRun.Reveal(game, T.Enemy);
        game.scene.cellsManager.playerManaCurrent = 5;
        BoardRun.Kill(game, enemy);
        // Killing one enemy with the fortune open adds 2 mana: 5 → 7.
        Assert.Equal(7, game.scene.cellsManager.playerManaCurrent);
    }

    // Key, quest item and enemies

    [Fact]
    public void TheKeyOfAFallenCarrierUnlocksTheOpenExit()
    {
        Session game = Fixture.NewRun();
        Cell carrier = BoardRun.Cells(game, T.Enemy).First(c => BoardRun.Enemy(c).hasKey);
        Fixture.Open(game, carrier);
        Cell exit = BoardRun.Reveal(game, T.Exit);
        BoardRun.Kill(game, carrier);
        // The fallen carrier's cell turns into a Key cell.
        Assert.Equal(T.Key, carrier.cellContentType);

        BoardRun.Click(game, carrier);
        Assert.False(exit.cellContentExit.GetComponent<CellContentExit>().isLocked);
        Assert.Equal(T.Empty, carrier.cellContentType);
        // Taking the key unlocks the exit, empties the cell and hides the key.
        Assert.False(carrier.cellContentKey.activeSelf);
    }

    [Fact]
    public void TheKeyIsRefusedWhileTheExitIsClosedOrAKeyAreaIsCharged()
    {
        Session game = Pools(area: "UntilAllCardsOpen-Key");
        Cell carrier = BoardRun.Cells(game, T.Enemy).First(c => BoardRun.Enemy(c).hasKey);
        Fixture.Open(game, carrier);
        BoardRun.Kill(game, carrier);
        BoardRun.Click(game, carrier);
        // With no exit open, the key is refused and stays.
        Assert.Equal(("Find the exit first", T.Key), (Combat(game), carrier.cellContentType));

        Cell areaCell = BoardRun.Reveal(game, T.AreaEffect);
        CellContentAreaEffect area = areaCell.cellContentAreaEffect.GetComponent<CellContentAreaEffect>();
        int closed = game.scene.cells.Count(c => !c.isOpen);
        // The area's counter starts at the number of closed cells.
        Assert.Equal(closed, area.counterValueCurrent);
        Cell exit = BoardRun.Reveal(game, T.Exit);
        // Each further reveal lowers the counter by one.
        Assert.Equal(closed - 1, area.counterValueCurrent);
        BoardRun.Click(game, carrier);
        // While the counter is above zero, the key is refused with "Blocked".
        Assert.Equal(("Blocked", T.Key), (Combat(game), carrier.cellContentType));

        // Setting the counter to 0 by hand lets the key unlock the exit.
        area.counterValueCurrent = 0;
        BoardRun.Click(game, carrier);
        Assert.False(exit.cellContentExit.GetComponent<CellContentExit>().isLocked);
    }

    [Fact]
    public void TheBossFallsCompletingTheMainQuestOpeningTheNextNodeAndLeavingTheQuestItem()
    {
        Session game = BoardRun.Start(n =>
        {
            n.startingFloor = 5;
            // The only boss-floor action is the random hit that takes 4 (10 → 6 above), and the
            // boss is set to 4 HP, so one click kills it.
            n.contentActionsBossFloor = BoardRun.Only(n.contentActionsBossFloor, "DealRandomDamage");
        });
        Cell boss = BoardRun.Cells(game, T.Enemy).First(c => BoardRun.Enemy(c).isBoss);
        Fixture.Open(game, boss);
        BoardRun.Enemy(boss).enemyHP = 4;
        BoardRun.Click(game, BoardRun.Reveal(game, T.Action));

        // The kill sets quest 0 to status 2 and raises quest 1 from 0 to 1, which opens node-2.
        Assert.Equal(new[] { 2, 1, 0, 0 }, game.scene.gameManager.questStatus);
        string[] screen = game.Run("show").Split('\n');
        Assert.Contains("node-1: main done", screen);
        Assert.Contains("node-2: open", screen);
        Assert.Equal(T.QuestItem, boss.cellContentType);
        // The boss's cell turns into a tier 1 quest item.
        Assert.Equal(1, boss.cellContentQuestItem.GetComponent<CellContentQuestItem>().questItemTier);
    }

    [Fact]
    public void TheQuestItemIsRefusedWhileTheExitIsClosedThenCompletesTheOptionalQuest()
    {
        Session game = BoardRun.Start(n => n.startingFloor = 5);
        Cell boss = BoardRun.Cells(game, T.Enemy).First(c => BoardRun.Enemy(c).isBoss);
        Fixture.Open(game, boss);
        BoardRun.Kill(game, boss);
        BoardRun.Click(game, boss);
        // The quest item is refused while no exit is open, and the status stays at 2.
        Assert.Equal(("Find the exit first", 2), (Combat(game), game.scene.gameManager.questStatus[0]));

        Cell exit = BoardRun.Reveal(game, T.Exit);
        BoardRun.Click(game, boss);
        Assert.False(exit.cellContentExit.GetComponent<CellContentExit>().isLocked);
        // Taking the item after the exit is revealed unlocks the exit and sets status 3, which the
        // map shows as "both done".
        Assert.Equal(3, game.scene.gameManager.questStatus[0]);
        Assert.Contains("node-1: both done", game.Run("show").Split('\n'));
    }

    [Fact]
    public void ALeaderAndDefenderRaisesEveryOtherEnemy()
    {
        Session game = Fixture.NewRun();
        CellContentEnemy[] enemies = BoardRun.Enemies(game);
        (int[] atk, int[] hp) = (enemies.Select(e => e.enemyATK).ToArray(), enemies.Select(e => e.enemyHP).ToArray());
        enemies[0].isLeader = enemies[0].isDefender = true;
        // The leader and defender flags with ability value 2 act when enemy 0 is opened.
        enemies[0].abilityValue = 2;
        Fixture.Open(game, enemies[0].parentCell);
        // Every other enemy gains 2 attack and 2 HP, while enemy 0 itself is unchanged.
        Assert.Equal(new[] { atk[0], atk[1] + 2, atk[2] + 2 }, enemies.Select(e => e.enemyATK));
        Assert.Equal(new[] { hp[0], hp[1] + 2, hp[2] + 2 }, enemies.Select(e => e.enemyHP));
    }

    [Fact]
    public void AFallenEnemyLeavesAnEmptyCellWhileAnotherAwakeEnemyKeepsItsCellsBlocked()
    {
        Session game = Fixture.NewRun();
        Cell[] cells = BoardRun.Cells(game, T.Enemy);
        // An enemy without the key is chosen, so its death leaves an Empty cell rather than a Key.
        Cell plain = cells.First(c => !BoardRun.Enemy(c).hasKey), other = cells.First(c => c != plain);
        BoardRun.Enemy(plain).isSleeping = BoardRun.Enemy(other).isSleeping = false;
        Fixture.Open(game, plain);
        Fixture.Open(game, other);

        BoardRun.Kill(game, plain);
        Assert.Equal(T.Empty, plain.cellContentType);
        // After the kill, each closed neighbour of the fallen cell stays blocked exactly when it
        // also neighbours the other awake enemy.
        Assert.All(plain.cellsAround.Where(c => !c.isOpen), c => Assert.Equal(other.cellsAround.Contains(c), c.isBlocked));
    }
}
