/*
 * Checks collecting health, mana, gem and coin cards and the amounts they carry. Take opens a
 * card's cell with Fixture.Open and clicks it once more to collect it. After that the cell holds
 * Empty, so a later Fixture.First finds the next cell of that type. The tiers test calls the
 * Generate methods directly with chosen luck and thresholds, and the last two tests cover a class
 * whose health cards hurt and an area effect that makes mana cost HP.
 */
using UnityEngine;
using Xunit;

public class PickupTests
{
    /// <summary>
    /// Opens the first cell holding the card and collects it with a short click.
    /// </summary>
    static Cell Take(Session game, Cell.contentType type)
    {
        Cell cell = Fixture.First(game, type);
        Fixture.Open(game, cell);
        // Fixture.Open's click only opens the cell; this second click collects it.
        game.Run("click " + cell.name);
        return cell;
    }

    [Fact]
    public void ClickedPickupsAddTheirAmounts()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        // HP 1 and mana 0 make the totals after collecting a plain sum.
        cm.playerHPCurrent = 1;
        cm.playerManaCurrent = 0;
        // Amounts are read before taking, because a taken cell turns Empty.
        int health = Fixture.First(game, Cell.contentType.Health).cellContentHealth.GetComponent<CellContentHealth>().healthAmount;
        int mana = Fixture.First(game, Cell.contentType.Mana).cellContentMana.GetComponent<CellContentMana>().manaAmount;
        int gems = Fixture.First(game, Cell.contentType.Gems).cellContentGems.GetComponent<CellContentGems>().gemsAmount;
        int coins = Fixture.First(game, Cell.contentType.Coins).cellContentCoins.GetComponent<CellContentCoins>().coinsAmount;

        Cell[] taken = { Take(game, Cell.contentType.Health), Take(game, Cell.contentType.Mana), Take(game, Cell.contentType.Gems), Take(game, Cell.contentType.Coins) };

        Assert.Equal(1 + health, cm.playerHPCurrent);
        Assert.Equal(mana, cm.playerManaCurrent);
        Assert.Equal(gems, game.scene.gameManager.playerGems);
        Assert.Equal(coins, game.scene.gameManager.playerCoins);
        Assert.Equal(gems, cm.summaryGemsCollected);
        Assert.Equal(coins, cm.summaryCoinsCollected);
        Assert.All(taken, c => Assert.Equal(Cell.contentType.Empty, c.cellContentType));
        // The HUD shows the new totals against maxima of 30 and 10.
        Assert.Contains($"HUD: HP {1 + health}/30 | Mana {mana}/10", game.Run("show"));
    }

    /// <summary>
    /// The roll is 0..99 plus half the luck, truncated; chance1 and chance2 start the upper tiers.
    /// </summary>
    [Fact]
    public void AmountTiersFollowTheRollPlusHalfTheLuck()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        CellContentHealth health = game.scene.Get<CellContentHealth>("cell-0/health");
        CellContentMana mana = game.scene.Get<CellContentMana>("cell-0/mana");
        CellContentGems gems = game.scene.Get<CellContentGems>("cell-0/gems");
        CellContentCoins coins = game.scene.Get<CellContentCoins>("cell-0/coins");
        void Roll(int luck, int chance1, int chance2)
        {
            cm.playerLuck = luck;
            health.GenerateHealthAmount(chance1, chance2);
            mana.GenerateManaAmount(chance1, chance2);
            gems.GenerateGemsAmount(chance1, chance2);
            coins.GenerateCoinsAmount(chance1, chance2);
        }

        // With no luck the roll tops out at 99 and never reaches 100, so every amount stays in the
        // lowest tier.
        Roll(0, 100, 100);
        Assert.Equal((1, 1, 1), (health.healthAmount, mana.manaAmount, gems.gemsAmount));
        Assert.InRange(coins.coinsAmount, 1, 5);

        // Any roll reaches a threshold of 0, so the middle tier is always chosen.
        Roll(0, 0, 100);
        Assert.InRange(health.healthAmount, 5, 10);
        Assert.Equal((2, 2), (mana.manaAmount, gems.gemsAmount));
        Assert.InRange(coins.coinsAmount, 5, 15);

        // Luck 200 adds 100, which lifts every roll past 85 into the top tier.
        Roll(200, 50, 85);
        Assert.InRange(health.healthAmount, 15, 25);
        Assert.Equal((3, 3), (mana.manaAmount, gems.gemsAmount));
        Assert.InRange(coins.coinsAmount, 15, 30);
        Assert.Equal("+" + coins.coinsAmount, coins.textCoinsAmount.text);

        // A roll exactly at chance1 reaches the middle tier; luck 13 adds only 6.
        Random.InitState(7);
        // Seeding with 7 before this draw and before each Generate call makes them all draw the
        // same roll.
        int roll = Random.Range(0, 100);
        // Half of 15 is 7.5, truncated to 7, so the roll plus luck equals the threshold exactly.
        cm.playerLuck = 15;
        Random.InitState(7);
        gems.GenerateGemsAmount(roll + 7, 100);
        Assert.Equal(2, gems.gemsAmount);
        cm.playerLuck = 13;
        Random.InitState(7);
        gems.GenerateGemsAmount(roll + 7, 100);
        Assert.Equal(1, gems.gemsAmount);
    }

    [Fact]
    public void ClassFiveHealthHurtsAndEndsTheRunAtZero()
    {
        Session game = Fixture.NewGame();
        // The class is set before node-1 starts the run, because the board's amounts are rolled
        // then.
        game.scene.gameManager.playerClassId = 5;
        game.scene.gameManager.isTutorialTooltipsFinished = true;
        game.Run("click node-1");
        CellsManager cm = game.scene.cellsManager;
        CellContentHealth first = Fixture.First(game, Cell.contentType.Health).cellContentHealth.GetComponent<CellContentHealth>();
        Assert.True(first.healthAmount < 0);
        Assert.Equal(first.healthAmount.ToString(), first.textHealthAmount.text);
        // Negative health is shown in red.
        Assert.Equal((Color)new Color32(255, 24, 0, 255), first.textHealthAmount.color);

        Take(game, Cell.contentType.Health);
        // Taking it lowers HP below 30 but leaves the run going.
        Assert.Equal(30 + first.healthAmount, cm.playerHPCurrent);
        Assert.False(cm.summaryScreen.activeSelf);

        // HP is set to exactly what the next health card takes away, so collecting it brings HP to
        // 0.
        cm.playerHPCurrent = -Fixture.First(game, Cell.contentType.Health).cellContentHealth.GetComponent<CellContentHealth>().healthAmount;
        Take(game, Cell.contentType.Health);
        Assert.Equal(0, cm.playerHPCurrent);
        Assert.True(cm.summaryScreen.activeSelf);
        // Reaching 0 opens the summary and leaves no adventure pending.
        Assert.False(game.scene.gameManager.isAdventurePending);
    }

    [Fact]
    public void SpoiledManaCostsHpOnlyWhileItsAreaIsOpen()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        cm.playerHPCurrent = 20;
        cm.playerManaCurrent = 0;
        int before = Fixture.First(game, Cell.contentType.Mana).cellContentMana.GetComponent<CellContentMana>().manaAmount;
        Take(game, Cell.contentType.Mana);
        // With no spoiling area open, taking mana costs no HP.
        Assert.Equal(20, cm.playerHPCurrent);

        Cell area = Fixture.First(game, Cell.contentType.AreaEffect);
        CellContentAreaEffect effect = area.cellContentAreaEffect.GetComponent<CellContentAreaEffect>();
        // The area's effect is set by hand so that it is spoiled mana lasting while the area is
        // open.
        effect.areaType = CellContentAreaEffect.Type.PermanentWhileAreaIsOpen;
        effect.areaSubtype = CellContentAreaEffect.Subtype.SpoiledMana;
        Fixture.Open(game, area);
        int amount = Fixture.First(game, Cell.contentType.Mana).cellContentMana.GetComponent<CellContentMana>().manaAmount;
        Take(game, Cell.contentType.Mana);

        // Spoiled mana takes its amount from HP and still adds it to mana.
        Assert.Equal(20 - amount, cm.playerHPCurrent);
        Assert.Equal(before + amount, cm.playerManaCurrent);
        Assert.False(cm.summaryScreen.activeSelf);
    }
}
