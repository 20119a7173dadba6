/*
 * Exercises combat on the board through the Session command interface: plain strikes and the
 * enemy's strike back, choosing and casting skill cards, the checks that refuse a cast, traps and
 * a fortune that change a fight, and a sleeping enemy waking. Each test starts its own run, then
 * uses Set to pin the enemy's HP and attack and the player's attack, so every outcome is a fixed
 * number. Results are read from the combat text, the HP, mana and armor fields of CellsManager,
 * and the cards' own state.
 */
using System.Linq;
using Xunit;
using T = Cell.contentType;

public class FightTests
{
    /// <summary>
    /// Combat log text; some tests clear it first so an assertion sees only the latest message.
    /// </summary>
    static string Combat(Session game) => game.scene.cellsManager.textCombat.text;

    /// <summary>
    /// The enemy in the cell, with the values given, and a player who strikes for atk exactly and
    /// neither lands critical hits nor evades.
    /// </summary>
    static CellContentEnemy Set(Session game, Cell cell, int hp, int atk, int playerAtk = 2)
    {
        CellsManager cm = game.scene.cellsManager;
        (cm.playerATKMin, cm.playerATKMax, cm.playerCriticalChance, cm.playerEvasion) = (playerAtk, playerAtk, 0, 0);
        CellContentEnemy enemy = BoardRun.Enemy(cell);
        (enemy.enemyHP, enemy.enemyATK) = (hp, atk);
        return enemy;
    }

    /// <summary>
    /// Starts a board whose trap pool is narrowed by BoardRun.Only to the one named trap.
    /// </summary>
    static Session Traps(string trap) => BoardRun.Start(n => n.contentTraps = BoardRun.Only(n.contentTraps, trap));

    [Fact]
    public void AStrikeIsStruckBackAndAChosenSpellIsCastWithNoAnswer()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        Cell cell = BoardRun.Reveal(game, T.Enemy);
        CellContentEnemy enemy = Set(game, cell, 10, 3);

        BoardRun.Click(game, cell);
        // A strike of 2 takes the enemy from 10 to 8, and its answer of 3 takes the player from 30
        // to 27.
        Assert.Equal((8, "-2", 27), (enemy.enemyHP, Combat(game), cm.playerHPCurrent));

        game.Run("click skill-1");
        Assert.Contains("[skill-1 fireball -3 5 cd 0 chosen]", game.Run("show"));
        Assert.True(cm.vfxManager.customParticleSystems[1].isPlaying);
        // With the card chosen, the click casts instead of striking: the enemy falls from 8 to 3
        // and mana from 10 to 7, HP stays 27 because a cast draws no answer, and the card's
        // cooldown of 3 starts while the choice is dropped.
        BoardRun.Click(game, cell);
        Assert.Equal((3, 27, 7), (enemy.enemyHP, cm.playerHPCurrent, cm.playerManaCurrent));
        Assert.Equal((3, "3", false), (cm.allSkillCards[0].skillCooldownCurrent, cm.allSkillCards[0].textCardCooldown.text, cm.allSkillCards[0].isSelected));
        Assert.False(cm.vfxManager.customParticleSystems[1].isPlaying);

        // A half-second hold is not a strike, so nothing changes.
        game.Run("hold " + cell.name + " 0.5");
        Assert.Equal((3, 27), (enemy.enemyHP, cm.playerHPCurrent));
        // A plain strike again: the enemy goes from 3 to 1 and the player from 27 to 24.
        BoardRun.Click(game, cell);
        Assert.Equal((1, 24), (enemy.enemyHP, cm.playerHPCurrent));
        // The strike that takes the enemy below zero hides it, and the dead enemy does not strike
        // back, so HP stays 24.
        BoardRun.Click(game, cell);
        Assert.Equal((false, 24), (cell.cellContentEnemy.activeSelf, cm.playerHPCurrent));
    }

    [Fact]
    public void ACastIsRefusedWhenTheSlotIsEmptyBlockedCoolingDownOrShortOfMana()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        InventoryItemSkill[] cards = cm.allSkillCards;
        cards[0].referenceSkill = null;
        cards[1].ActivateSkillBlock();
        cards[2].skillCooldownCurrent = 1;
        // Card 0 has no skill, card 1 is blocked and card 2 is still cooling down, yet each
        // refusal writes the same "Blocked".
        foreach (InventoryItemSkill card in cards)
        {
            // Cleared so each pass checks only its own click's message.
            cm.textCombat.text = "";
            game.Run("click " + card.name);
            Assert.Equal("Blocked", Combat(game));
        }

        cards[2].skillCooldownCurrent = 0;
        cm.playerManaCurrent = 0;
        // With the cooldown cleared, the only obstacle left is mana 0.
        game.Run("click skill-3");
        Assert.Equal("Not enough mana", Combat(game));
        // A refused cast leaves no card chosen and spends neither HP nor mana.
        Assert.All(cards, k => Assert.False(k.isSelected));
        Assert.Equal((30, 0), (cm.playerHPCurrent, cm.playerManaCurrent));
    }

    [Fact]
    public void AChosenSpellIsUnchosenByASecondClickOrAnotherChoiceAndCheckedAgainAtTheEnemy()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        InventoryItemSkill[] cards = cm.allSkillCards;
        game.Run("click skill-1");
        // A second click on the chosen card unchooses it.
        game.Run("click skill-1");
        Assert.False(cards[0].isSelected);

        game.Run("click skill-1");
        // Choosing another card drops the first choice.
        game.Run("click skill-3");
        Assert.Equal((false, true), (cards[0].isSelected, cards[2].isSelected));

        Cell cell = BoardRun.Reveal(game, T.Enemy);
        CellContentEnemy enemy = Set(game, cell, 10, 3);
        // The block comes after the choice, so the check is made again when the enemy is clicked:
        // the click neither casts nor strikes, and enemy HP, player HP and mana all stay as they
        // were.
        cards[2].ActivateSkillBlock();
        BoardRun.Click(game, cell);
        Assert.Equal(("Blocked", 10, 30, 10), (Combat(game), enemy.enemyHP, cm.playerHPCurrent, cm.playerManaCurrent));
        Assert.False(cards[2].isSelected);
    }

    [Fact]
    public void AFreeHealingCastPaysThePerSpellcastFortuneAndTheDamagePerSkillTrap()
    {
        Session game = BoardRun.Start(n =>
        {
            n.contentFortunes = BoardRun.Only(n.contentFortunes, "HealthPerSpellcast");
            n.contentTraps = BoardRun.Only(n.contentTraps, "damagePerSkill");
        });
        CellsManager cm = game.scene.cellsManager;
        BoardRun.Reveal(game, T.Fortune);
        BoardRun.Reveal(game, T.Trap);
        InventoryItemSkill heal = cm.allSkillCards[1];
        (cm.playerHPCurrent, heal.skillManacost, heal.isNextCastFree) = (20, 0, true);

        // The heal needs no target, so the click casts at once.
        game.Run("click skill-2");
        // The expected HP is written as a sum: the 20 set above, plus 6 and 2 gained, minus 1.
        // Mana stays 10 because the cost was zeroed and the cast was free.
        Assert.Equal((20 + 6 + 2 - 1, 10), (cm.playerHPCurrent, cm.playerManaCurrent));
        // After the free cast the flag clears and the mana cost reads 2 again, though it was set
        // to 0 before the cast.
        Assert.Equal((false, 2, "-2", 2), (heal.isNextCastFree, heal.skillManacost, heal.textCardMana.text, heal.skillCooldownCurrent));
    }

    [Fact]
    public void TheMissTrapCanMakeAStrikeMissAndACriticalHitIsTruncated()
    {
        Session game = Traps("attackEnemyMiss");
        // A penalty of 100 makes the miss certain in this test.
        BoardRun.Reveal(game, T.Trap).cellContentTrap.GetComponent<CellContentTrap>().trapPenaltyValue = 100;
        Cell cell = BoardRun.Reveal(game, T.Enemy);
        CellContentEnemy enemy = Set(game, cell, 10, 3);
        BoardRun.Click(game, cell);
        // A missed strike does no damage, yet the enemy still strikes back for 3.
        Assert.Equal(("Miss", 10, 27), (Combat(game), enemy.enemyHP, game.scene.cellsManager.playerHPCurrent));

        game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        cell = BoardRun.Reveal(game, T.Enemy);
        enemy = Set(game, cell, 7, 3, playerAtk: 5);
        (cm.playerCriticalChance, cm.playerCriticalDamage) = (100, 150);
        BoardRun.Click(game, cell);
        Assert.Equal(("-7", false, 30), (Combat(game), cell.cellContentEnemy.activeSelf, cm.playerHPCurrent));
    }

    [Fact]
    public void ASleepingEnemyWakesToStrikeBackThroughEvasionArmorAndTheAssistTrap()
    {
        Session game = Traps("enemyAttackAssist");
        CellsManager cm = game.scene.cellsManager;
        BoardRun.Reveal(game, T.Trap);
        Cell[] cells = BoardRun.Cells(game, T.Enemy);
        BoardRun.Enemy(cells[0]).isSleeping = true;
        foreach (Cell c in cells) Fixture.Open(game, c);
        // Closed neighbours of the first enemy, unblocked here so the test can see the fight block
        // them again.
        Cell[] closed = cells[0].cellsAround.Where(c => !c.isOpen).ToArray();
        foreach (Cell c in closed) c.UnblockCell();
        Set(game, cells[0], 10, 3);
        (BoardRun.Enemy(cells[1]).enemyATK, BoardRun.Enemy(cells[1]).isSleeping) = (2, false);
        (BoardRun.Enemy(cells[2]).enemyATK, BoardRun.Enemy(cells[2]).isSleeping) = (4, true);

        // With full evasion, the first click checks the waking and the blocking with no HP lost.
        cm.playerEvasion = 100;
        BoardRun.Click(game, cells[0]);
        Assert.Equal((false, false), (BoardRun.Enemy(cells[0]).isSleeping, BoardRun.Enemy(cells[0]).VFXSleep.isPlaying));
        Assert.All(closed, c => Assert.True(c.isBlocked));
        Assert.Equal(30, cm.playerHPCurrent);

        (cm.playerEvasion, cm.playerArmorCurrent) = (0, 4);
        // Armor takes the hit first, dropping from 4 to 0, and only 1 point reaches HP.
        BoardRun.Click(game, cells[0]);
        Assert.Equal((0, 29), (cm.playerArmorCurrent, cm.playerHPCurrent));

        // With 5 HP the same blow ends the run on the first floor and shows the summary screen.
        cm.playerHPCurrent = 5;
        BoardRun.Click(game, cells[0]);
        Assert.Equal((0, "Floor reached: 1"), (cm.playerHPCurrent, cm.textSummaryFloor.text));
        Assert.True(cm.summaryScreen.activeSelf);
    }
}
