/*
 * Drives a board game through a scripted Session that takes text commands such as "click node-1",
 * "show" and "hold", and checks map nodes, run start, floor dealing, opening rules and per-move
 * effects. BoardRun holds the shared entry path. Start builds a new game, lets a callback reshape
 * node-1 before the run begins, and then clicks the node. The other helpers find cells by content
 * type, open or click them, and read the enemy component behind a cell. Each test sets fields on
 * cells, enemies or skills directly, issues one command or move, and compares the resulting
 * numbers, texts and sprite names.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>
/// Short ways into a run for the board and card tests.
/// </summary>
public static class BoardRun
{
    /// <summary>
    /// A run from node-1 after the setup has changed the node (pools, floor, class).
    /// </summary>
    public static Session Start(Action<AdventureStarter> setup)
    {
        Session game = Fixture.NewGame();
        game.scene.gameManager.isTutorialTooltipsFinished = true;
        // The callback gets the first map node and runs before the node is clicked, so its changes
        // to card pools, starting floor or class are already in place when the floor is dealt.
        setup(game.scene.nodes[0]);
        game.Run("click node-1");
        return game;
    }

    /// <summary>
    /// Keeps only the pool entries whose name matches exactly. A name that matches nothing leaves
    /// an empty array rather than throwing.
    /// </summary>
    public static T[] Only<T>(T[] pool, string name) where T : UnityEngine.Object => pool.Where(a => a.name == name).ToArray();

    /// <summary>
    /// Opens the first cell of the type that Fixture.First finds and returns it, so a test can
    /// click the same card later or read what it holds.
    /// </summary>
    public static Cell Reveal(Session game, Cell.contentType type)
    {
        Cell cell = Fixture.First(game, type);
        Fixture.Open(game, cell);
        return cell;
    }

    /// <summary>
    /// Sends the click as a command naming the cell, so the session's own click handling decides
    /// the outcome instead of the test setting state directly.
    /// </summary>
    public static void Click(Session game, Cell cell) => game.Run("click " + cell.name);

    /// <summary>
    /// One move: a closed empty cell opened.
    /// </summary>
    public static void Move(Session game) =>
        Fixture.Open(game, game.scene.cells.First(c => !c.isOpen && c.cellContentType == Cell.contentType.Empty));

    /// <summary>
    /// The Warlock's mark finishes the enemy on the next move.
    /// </summary>
    public static void Kill(Session game, Cell cell)
    {
        CellContentEnemy enemy = Enemy(cell);
        // One HP is below the three that a warlock mark takes per move (7 → 4 in the drain test),
        // so any single move brings the enemy down.
        enemy.enemyHP = 1;
        enemy.isMarkedByWarlock = true;
        Move(game);
    }

    public static CellContentEnemy Enemy(Cell cell) => cell.cellContentEnemy.GetComponent<CellContentEnemy>();

    public static Cell[] Cells(Session game, Cell.contentType type) => game.scene.cells.Where(c => c.cellContentType == type).ToArray();

    /// <summary>
    /// Enemies come back in scene.cells order, which is the order the tests rely on when they index
    /// [0], [1] and [2].
    /// </summary>
    public static CellContentEnemy[] Enemies(Session game) => Cells(game, Cell.contentType.Enemy).Select(Enemy).ToArray();
}

public class BoardTests
{
    [Fact]
    public void JournalShowsTheSavedProgressAndQuestStatus()
    {
        string folder = Fixture.NewSaveFolder();
        GameManager saved = Fixture.NewGame(1, folder).scene.gameManager;
        // Index 0 of each saved array is the one node-1 (nodes[0]) reads back.
        saved.questStatus[0] = 2;
        saved.adventureRunsCount[0] = 2;
        saved.adventureBestFloor[0] = 3;
        saved.adventureBestScore[0] = 40;
        saved.SaveData();

        // A second game built on the same folder loads what the first game saved, so the journal
        // text is checked after a real load.
        AdventureStarter node = Fixture.NewGame(1, folder).scene.nodes[0];
        Assert.Equal("The Old Crypt", node.textQuestHeader.text);
        Assert.EndsWith("again.\nFind what wakes them.", node.textQuestDescription.text);
        Assert.Equal("Runs: 2, best floor: 3, best score: 40", node.textTotalProgress.text);
        // The slider's value of 3 here equals the saved best floor.
        Assert.Equal((3f, 6f), (node.questProgressBarSlider.value, node.questProgressBarSlider.maxValue));
        // A saved status of 2 reads as quest 0 completed and quest 1 in progress, the same status
        // the map shows as "main done".
        Assert.Contains("Completed", node.textQuest0Status.text);
        Assert.Contains("In progress", node.textQuest1Status.text);
    }

    [Fact]
    public void MapNodesFollowTheSavedQuestStatus()
    {
        string folder = Fixture.NewSaveFolder();
        GameManager saved = Fixture.NewGame(1, folder).scene.gameManager;
        // Statuses 3, 2, 1 and 0 go to nodes 1 to 4 in order and appear as "both done", "main
        // done", "open" and "locked".
        saved.questStatus = new[] { 3, 2, 1, 0 };
        saved.SaveData();

        Session game = Fixture.NewGame(1, folder);
        string screen = game.Run("show");
        foreach (string line in new[] { "node-1: both done", "node-2: main done", "node-3: open", "node-4: locked" })
        {
            // The screen is split into lines and Contains is called on the array, so each expected
            // text must equal a whole line, not just appear inside one.
            Assert.Contains(line, screen.Split('\n'));
        }
        // A locked node answers with a message and leaves no run pending.
        Assert.Equal("node-4: nothing to click there", game.Run("click node-4"));
        Assert.False(game.scene.gameManager.isAdventurePending);
    }

    [Fact]
    public void ANodeStartsARunThatIsCountedOnceWhilePending()
    {
        Session game = Fixture.NewGame();
        GameManager gm = game.scene.gameManager;
        CellsManager cm = game.scene.cellsManager;
        game.Run("click node-1");

        // A fresh run starts at tier 1 on floor 1 with 30 HP and 10 mana. Later tests count from
        // these values.
        Assert.Equal((1, 1, 30, 10), (cm.tier, cm.currentFloor, cm.playerHPCurrent, cm.playerManaCurrent));
        // Exactly one cell is open after dealing, and it carries the floor label.
        Assert.Equal("Floor 1", Assert.Single(game.scene.cells, c => c.isOpen).textCurrentFloor.text);
        Assert.True(gm.isAdventurePending);
        // The run is counted on the click that starts it, before any floor is finished, while best
        // floor and score are still 0.
        Assert.Equal("Runs: 1, best floor: 0, best score: 0", game.scene.nodes[0].textTotalProgress.text);

        InventoryItemSkill skill = cm.allSkillCards[0];
        (cm.playerHPCurrent, skill.skillCooldownCurrent, skill.isBlocked, skill.isNextCastFree) = (5, 2, true, true);
        game.Run("click node-1");
        Assert.Equal(1, gm.adventureRunsCount[0]);
        // The second click restores HP and skill state but leaves the run count at 1.
        Assert.Equal((30, 0, false, false), (cm.playerHPCurrent, skill.skillCooldownCurrent, skill.isBlocked, skill.isNextCastFree));
    }

    [Fact]
    public void AFieldDealsEachCardOnceAndTheKeyToOneEnemy()
    {
        Session game = Fixture.NewRun();
        // One count is taken per enum value in declaration order, so the expected array follows
        // the order of Cell.contentType and must change if that enum gains or reorders values.
        int[] counts = Enum.GetValues<Cell.contentType>().Select(t => BoardRun.Cells(game, t).Length).ToArray();
        Assert.Equal(new[] { 6, 1, 3, 0, 0, 2, 2, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1 }, counts);
        Assert.All(game.scene.cells, c => Assert.Equal("top-1", c.cellTop.GetComponent<UnityEngine.SpriteRenderer>().sprite.name));
        Assert.True(Fixture.First(game, Cell.contentType.Exit).cellContentExit.GetComponent<CellContentExit>().isLocked);
        CellContentEnemy[] enemies = BoardRun.Enemies(game);
        Assert.Single(enemies, e => e.hasKey);
        // The string overload of Assert.Contains checks that the sprite name is a substring of
        // "rat bat", so either name passes.
        Assert.All(enemies, e => Assert.Contains(e.enemySpriteRenderer.sprite.name, "rat bat"));
    }

    [Fact]
    public void DeeperFloorsDealTougherEnemiesAndTheBossFloorItsBoss()
    {
        // Floors 2 and 4 deal from different enemy sets, checked with the same substring test as
        // floor 1.
        Assert.All(BoardRun.Enemies(BoardRun.Start(n => n.startingFloor = 2)), e => Assert.Contains(e.enemySpriteRenderer.sprite.name, "goblin shaman"));
        Assert.All(BoardRun.Enemies(BoardRun.Start(n => n.startingFloor = 4)), e => Assert.Contains(e.enemySpriteRenderer.sprite.name, "orc cultist"));

        // Floor 5 deals exactly one boss, named lich, and no enemy carries a key.
        Session boss = BoardRun.Start(n => n.startingFloor = 5);
        CellContentEnemy[] enemies = BoardRun.Enemies(boss);
        Assert.Equal("lich", Assert.Single(enemies, e => e.isBoss).enemySpriteRenderer.sprite.name);
        Assert.DoesNotContain(enemies, e => e.hasKey);
        CellContentAction action = Fixture.First(boss, Cell.contentType.Action).cellContentAction.GetComponent<CellContentAction>();
        // The action type's enum name is checked as a substring of these three names.
        Assert.Contains(action.actionType.ToString(), "DealRandomDamage DealAOEDamage IncreasePlayerArmor");
    }

    [Fact]
    public void ALitCellOpensOnAClickLightsItsNeighboursAndTicksCooldowns()
    {
        Session game = Fixture.NewRun();
        InventoryItemSkill skill = game.scene.cellsManager.allSkillCards[0];
        ClassSkill classSkill = game.scene.Get<ClassSkill>("class-skill");
        // Both cooldowns start at 2, so a single tick is visible on each.
        skill.skillCooldownCurrent = classSkill.skillCooldownCurrent = 2;

        Cell dim = game.scene.cells.First(c => c.isDimmed);
        BoardRun.Click(game, dim);
        // A dimmed cell does not open when clicked.
        Assert.False(dim.isOpen);

        Cell lit = game.scene.cells.First(c => !c.isOpen && !c.isDimmed && c.cellContentType == Cell.contentType.Empty);
        BoardRun.Click(game, lit);
        Assert.True(lit.isOpen);
        // Opening a lit cell undims every one of its neighbours.
        Assert.All(lit.cellsAround, c => Assert.False(c.isDimmed));
        Assert.Equal(40, lit.cellsAround.First(c => !c.isOpen && !c.isBlocked).cellTop.GetComponent<UnityEngine.SpriteRenderer>().sortingOrder);
        // Opening one cell ticks both the skill card and the class skill down by one: 2 → 1.
        Assert.Equal((1, 1), (skill.skillCooldownCurrent, classSkill.skillCooldownCurrent));
    }

    [Fact]
    public void AnAwakeEnemyBlocksTheCellsAroundItAndASleepingOneDoesNot()
    {
        Session game = Fixture.NewRun();
        Cell[] enemies = BoardRun.Cells(game, Cell.contentType.Enemy);
        Cell awake = enemies[0], sleeping = enemies[1];
        // Sleep states are set directly before either enemy is opened, so the outcome does not
        // depend on how the enemies were dealt.
        BoardRun.Enemy(awake).isSleeping = false;
        BoardRun.Enemy(sleeping).isSleeping = true;

        Fixture.Open(game, sleeping);
        Assert.True(BoardRun.Enemy(sleeping).VFXSleep.isPlaying);
        // An enemy that is opened asleep plays its sleep effect and leaves its neighbours neither
        // blocked nor dimmed.
        Assert.All(sleeping.cellsAround, c => Assert.False(c.isBlocked || c.isDimmed));

        Fixture.Open(game, awake);
        Cell[] around = awake.cellsAround.Where(c => !c.isOpen).ToArray();
        // Opening an awake enemy blocks every neighbour that is still closed.
        Assert.All(around, c => Assert.True(c.isBlocked));
        around[0].isDimmed = false;
        BoardRun.Click(game, around[0]);
        // Even after the dim is cleared by hand, the blocked neighbour refuses to open.
        Assert.False(around[0].isOpen);
    }

    [Fact]
    public void EachMoveRunsTheOpenPerMoveCardsButNotTheOneItReveals()
    {
        Session game = BoardRun.Start(n =>
        {
            // Each pool is cut down to one per-move card, so every trap, fortune and area dealt is
            // of that kind.
            n.contentTraps = BoardRun.Only(n.contentTraps, "damagePerMove");
            n.contentFortunes = BoardRun.Only(n.contentFortunes, "CoinsPerMove");
            n.contentAreaEffects = BoardRun.Only(n.contentAreaEffects, "Buff-Experience");
        });
        CellsManager cm = game.scene.cellsManager;
        GameManager gm = game.scene.gameManager;
        BoardRun.Reveal(game, Cell.contentType.Trap);
        // Revealing the damage trap does not hurt on the same opening: HP is still the starting
        // 30.
        Assert.Equal(30, cm.playerHPCurrent);
        BoardRun.Reveal(game, Cell.contentType.Fortune);
        BoardRun.Reveal(game, Cell.contentType.AreaEffect);
        CellContentEnemy prepared = BoardRun.Enemy(BoardRun.Reveal(game, Cell.contentType.Enemy));
        prepared.isPrepared = true;
        // A prepared enemy with value 2 is expected to gain 2 HP on each move.
        prepared.preparedValue = 2;
        (int hp, int coins, int exp, int enemyHP) = (cm.playerHPCurrent, gm.playerCoins, gm.playerExperience, prepared.enemyHP);

        BoardRun.Move(game);
        // One move applies every open per-move card once: HP −1, coins +1, experience +1 and the
        // enemy's HP +2.
        Assert.Equal((hp - 1, coins + 1, exp + 1, enemyHP + 2), (cm.playerHPCurrent, gm.playerCoins, gm.playerExperience, prepared.enemyHP));
    }

    [Fact]
    public void ForClassFiveThePerMoveTrapHealsAndALoseArmorAreaTakesArmor()
    {
        Session game = BoardRun.Start(n =>
        {
            n.gameManager.playerClassId = 5;
            n.contentTraps = BoardRun.Only(n.contentTraps, "damagePerMove");
            n.contentFortunes = BoardRun.Only(n.contentFortunes, "HealingPerMove");
            n.contentAreaEffects = BoardRun.Only(n.contentAreaEffects, "Debuff-LoseArmor");
        });
        CellsManager cm = game.scene.cellsManager;
        BoardRun.Reveal(game, Cell.contentType.Trap);
        BoardRun.Reveal(game, Cell.contentType.Fortune);
        BoardRun.Reveal(game, Cell.contentType.AreaEffect);
        // HP and armor are set after all three reveals, so effects that fire on reveal do not
        // shift the baseline.
        cm.playerHPCurrent = 20;
        cm.playerArmorCurrent = 2;

        BoardRun.Move(game);
        // With class 5, the trap and the healing fortune together take HP from 20 to 22, and the
        // lose-armor area takes armor from 2 to 1.
        Assert.Equal((22, 1), (cm.playerHPCurrent, cm.playerArmorCurrent));
    }

    [Fact]
    public void TheWarlockDrainHealsAtMostThreeAndTheEnemyAlwaysLosesThree()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        Cell[] cells = BoardRun.Cells(game, Cell.contentType.Enemy);
        Fixture.Open(game, cells[0]);
        Fixture.Open(game, cells[1]);
        CellContentEnemy strong = BoardRun.Enemy(cells[0]), weak = BoardRun.Enemy(cells[1]);
        (strong.enemyHP, weak.enemyHP) = (7, 2);
        strong.isMarkedByWarlock = weak.isMarkedByWarlock = true;
        cm.playerHPCurrent = 20;

        BoardRun.Move(game);
        // The strong enemy gives 3 and the weak one only its 2 remaining HP, so HP goes 20 → 25.
        // The combat text shows the weak enemy's +2.
        Assert.Equal((25, "+2"), (cm.playerHPCurrent, cm.textCombat.text));
        // Each enemy still loses the full three: 7 → 4 and 2 → −1.
        Assert.Equal((4, -1), (strong.enemyHP, weak.enemyHP));
        Assert.NotEqual(Cell.contentType.Enemy, cells[1].cellContentType);
        // The fallen enemy's cell stops being an Enemy cell and its enemy object is hidden.
        Assert.False(cells[1].cellContentEnemy.activeSelf);
    }

    [Fact]
    public void SpellCooldownReverseRaisesTheSkillsUpToTheirCooldownButNotTheClassSkill()
    {
        Session game = BoardRun.Start(n => n.contentAreaEffects = BoardRun.Only(n.contentAreaEffects, "Debuff-SpellCooldownReverse"));
        InventoryItemSkill fireball = game.scene.cellsManager.allSkillCards[0];
        ClassSkill classSkill = game.scene.Get<ClassSkill>("class-skill");
        fireball.skillCooldownCurrent = classSkill.skillCooldownCurrent = 2;

        BoardRun.Reveal(game, Cell.contentType.AreaEffect);
        // Revealing the area raises the card 2 → 3, while the opening itself ticks the class skill
        // 2 → 1.
        Assert.Equal((3, 1), (fireball.skillCooldownCurrent, classSkill.skillCooldownCurrent));
        BoardRun.Move(game);
        // After a further move the card stays at 3 while the class skill keeps falling to 0.
        Assert.Equal((3, 0), (fireball.skillCooldownCurrent, classSkill.skillCooldownCurrent));
    }

    [Fact]
    public void AnUnlockedExitLeadsToANewFloorOfResetCells()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        Cell exit = BoardRun.Reveal(game, Cell.contentType.Exit);
        BoardRun.Click(game, exit);
        // Clicking a locked exit leaves the run on floor 1.
        Assert.Equal(1, cm.currentFloor);

        exit.cellContentExit.GetComponent<CellContentExit>().isLocked = false;
        BoardRun.Click(game, exit);
        // Going through the unlocked exit moves the run to floor 2 and saves 2 as the best floor
        // for quest index 0.
        Assert.Equal((2, 2), (cm.currentFloor, game.scene.gameManager.adventureBestFloor[0]));
        Assert.Equal("Floor 2", Assert.Single(game.scene.cells, c => c.isOpen).textCurrentFloor.text);
        // Counts the active child objects under names that start with "cell-" and contain a path
        // separator, counting only those that carry a BoxCollider2D.
        int shown = game.scene.objects.Count(o => o.Key.StartsWith("cell-") && o.Key.Contains('/') && o.Value.activeSelf && o.Value.GetComponent<UnityEngine.BoxCollider2D>() != null);
        Assert.Equal(19, shown);
    }
}
