/*
 * Drives whole-scene scenarios through Session text commands such as click, hold, press, show and
 * wait, then checks the screen text, popups, rewards, tutorial, the new-content popup and the VFX
 * pools. Fixture.NewRun starts with cells ready to open. Fixture.NewGame stops at the map, so a
 * test can set flags before clicking node-1. Fixture.First finds the first cell with a given
 * content, and Fixture.Open reveals it so that a later click acts on that content. Tests that need
 * a restart pass a save folder and build a second Session on it.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void NoteOpensItsPopupGrantsExperienceOnceAndCloses()
    {
        Session game = Fixture.NewRun();
        Cell note = Fixture.First(game, Cell.contentType.Note);
        Fixture.Open(game, note);
        game.Run("click " + note.name);

        string screen = game.Run("show");
        // While a popup is open, the main UI is hidden.
        Assert.Contains("UI hidden", screen);
        Assert.Contains("Popup note-popup: A torn page | The keeper sleeps, but not for long. Hurry, traveller. | Reward: 5 experience", screen);
        // The description holds a line break, which show flattens to a space.
        Assert.Equal("The keeper sleeps, but not for long.\nHurry, traveller.", game.scene.Get<TextMeshProUGUI>("note-popup/description").text);
        Assert.Equal(5, game.scene.gameManager.playerExperience);
        Assert.Equal(5, game.scene.cellsManager.summaryEXPGained);
        // Reading the note advances the last three of the 41 tasks, indices 38 to 40, by one each.
        Assert.Equal(new[] { 1, 1, 1 }, game.scene.cellsManager.tasksManager.tasksProgress.Skip(38));
        // The second click finds the cell emptied and grants nothing, so experience stays at 5.
        Assert.Contains("nothing to click", game.Run("click " + note.name));
        Assert.Equal(5, game.scene.gameManager.playerExperience);

        game.Run("press note-popup CloseNotePopup");
        screen = game.Run("show");
        Assert.DoesNotContain("Popup note-popup", screen);
        // Closing the popup brings back the run's buttons.
        Assert.Contains("Buttons: settings-lite-button retreat-button", screen);
    }

    [Fact]
    public void HoldingACardOrTheArtifactShowsItsTooltip()
    {
        Session game = Fixture.NewRun();
        Cell gems = Fixture.First(game, Cell.contentType.Gems);
        Fixture.Open(game, gems);

        // Holding for 0.5 s is a long press, so it returns the card's tooltip text and does not
        // collect the card.
        Assert.Equal("tooltip: Gems | Adds gems to your purse.", game.Run($"hold {gems.name} 0.5"));
        Assert.Equal("tooltip: Artifact | A relic from the crypt. It grants more health.", game.Run("hold artifact 0.5"));
        // Once the card is released, the tooltip object is hidden again.
        Assert.False(game.scene.cellsManager.tooltip.activeSelf);
    }

    /// <summary>
    /// A release after more than 0.3 s only reads the card; every press starts the time again.
    /// </summary>
    [Fact]
    public void OnlyAShortPressCollectsAndEachPressRestartsTheDragTime()
    {
        Session game = Fixture.NewRun();
        Cell coins = Fixture.First(game, Cell.contentType.Coins);
        Fixture.Open(game, coins);

        // 0.5 s is over the 0.3 s limit, so the coins stay on the card.
        game.Run($"hold {coins.name} 0.5");
        Assert.Equal(Cell.contentType.Coins, coins.cellContentType);
        Assert.Equal(0, game.scene.gameManager.playerCoins);

        // This new press restarts the timer, and 0.2 s is under the limit, so the card is
        // collected and turns Empty.
        game.Run($"hold {coins.name} 0.2");
        Assert.Equal(Cell.contentType.Empty, coins.cellContentType);
        Assert.True(game.scene.gameManager.playerCoins > 0);
        Assert.False(game.scene.cellsManager.tooltip.activeSelf);
    }

    [Fact]
    public void ADeadlyTrapEndsTheRunWithItsSummary()
    {
        Session game = Fixture.NewRun();
        CellsManager cm = game.scene.cellsManager;
        Cell note = Fixture.First(game, Cell.contentType.Note);
        Fixture.Open(game, note);
        // Reading the note first gains 5 experience, which the summary must then report.
        game.Run("click " + note.name);
        game.Run("press note-popup CloseNotePopup");
        Cell trap = Fixture.First(game, Cell.contentType.Trap);
        // A damagePerMove trap hurts on every later move, so with 1 HP left the next opened cell
        // ends the run.
        trap.cellContentTrap.GetComponent<CellContentTrap>().trapType = CellContentTrap.Type.damagePerMove;
        Fixture.Open(game, trap);
        cm.playerHPCurrent = 1;

        Fixture.Open(game, game.scene.cells.First(c => !c.isOpen && c.cellContentType == Cell.contentType.Empty));

        string screen = game.Run("show");
        Assert.Contains("Popup summary: Floor reached: 1 | Experience gained: 5 | Coins collected: 0 | Gems collected: 0", screen);
        Assert.DoesNotContain("settings-lite-button", screen);
        Assert.DoesNotContain("retreat-button", screen);
        Assert.False(game.scene.gameManager.isAdventurePending);
        // The best score for index 0 takes the 5 experience gained in this run.
        Assert.Equal(5, game.scene.gameManager.adventureBestScore[0]);
        // The summary counters go back to zero once the summary has been shown.
        Assert.Equal(0, cm.summaryEXPGained);
    }

    [Fact]
    public void LoseWaitsForZeroHpKeepsTheHigherBestScoreAndSaves()
    {
        string folder = Fixture.NewSaveFolder();
        Session game = Fixture.NewGame(1, folder);
        game.scene.gameManager.isTutorialTooltipsFinished = true;
        game.scene.gameManager.adventureBestScore[0] = 10;
        game.Run("click node-1");
        CellsManager cm = game.scene.cellsManager;
        cm.summaryEXPGained = 5;
        cm.summaryCoinsCollected = 7;

        // At 1 HP, Lose leaves the summary hidden and the run still pending.
        cm.playerHPCurrent = 1;
        cm.Lose();
        Assert.False(cm.summaryScreen.activeSelf);
        Assert.True(game.scene.gameManager.isAdventurePending);

        // With negative HP the run ends.
        cm.playerHPCurrent = -4;
        cm.Lose();
        Assert.True(cm.summaryScreen.activeSelf);
        // The summary text is filled from the counter before the counter resets to 0.
        Assert.Equal("Coins collected: 7", cm.textSummaryCoins.text);
        Assert.Equal(0, cm.summaryCoinsCollected);
        GameManager saved = new Session(1, folder).scene.gameManager;
        Assert.False(saved.isAdventurePending);
        // The stored best of 10 stays because this run scored only 5, and the new Session reading
        // it shows that Lose saved.
        Assert.Equal(10, saved.adventureBestScore[0]);
        Assert.Equal(1, saved.adventureRunsCount[0]);
    }

    [Fact]
    public void TutorialShowsOnceAndCloses()
    {
        Session game = Fixture.NewGame();
        game.Run("click node-1");
        Assert.Contains("UI hidden", game.Run("show"));
        Assert.True(game.scene["tutorial"].activeSelf);
        Assert.Equal("tutorial-1-1", game.scene.Get<SpriteRenderer>("tutorial/image-1").sprite.name);

        game.Run("press tutorial CloseTutorialPopup");
        Assert.False(game.scene["tutorial"].activeSelf);
        Assert.Contains("Buttons: settings-lite-button retreat-button", game.Run("show"));
        // Generating the next level does not bring back a tutorial that has already been seen.
        game.scene.cellsManager.GenerateNextLevelCellsField();
        Assert.False(game.scene["tutorial"].activeSelf);
    }

    /// <summary>
    /// Russian art sits at index 1; the flag is saved on opening, so a restart before closing
    /// does not show it again.
    /// </summary>
    [Fact]
    public void TutorialPicksRussianArtAndCountsAsSeenAfterARestart()
    {
        string folder = Fixture.NewSaveFolder();
        Session game = Fixture.NewGame(1, folder);
        game.scene.gameManager.localizationLanguage = "Russian";
        game.Run("click node-1");
        Assert.Equal("tutorial-1-2", game.scene.Get<SpriteRenderer>("tutorial/image-1").sprite.name);
        Assert.Equal("tutorial-2-2", game.scene.Get<SpriteRenderer>("tutorial/image-2").sprite.name);

        Session again = new Session(1, folder);
        again.Run("click node-1");
        Assert.False(again.scene["tutorial"].activeSelf);
        // The restarted run goes straight to the core UI.
        Assert.True(again.scene.gameManager.UICore.activeSelf);
    }

    [Fact]
    public void NewContentPopupShowsOnceAfterTheBossFalls()
    {
        string folder = Fixture.NewSaveFolder();
        // This quest update is saved at once, and the popup for the first class appears on the
        // next start.
        Fixture.NewGame(1, folder).scene.gameManager.UpdateMainQuestsStatus(1);

        Session game = new Session(1, folder);
        Assert.Contains("Popup new-content: New class unlocked: the Knight. Strong and hard to kill.", game.Run("show"));
        Assert.Equal("class-card-1", game.scene.Get<SpriteRenderer>("new-content/class").sprite.name);
        Assert.Equal("card-shirt-1", game.scene.Get<SpriteRenderer>("new-content/territory").sprite.name);

        // A third start shows nothing, because the popup was marked as shown.
        Assert.False(new Session(1, folder).scene["new-content"].activeSelf);
    }

    /// <summary>
    /// Status 2 or 3 counts as unlocked, status 1 does not; with several unlocked, each start
    /// shows and marks the first one not shown yet.
    /// </summary>
    [Fact]
    public void NewContentPopupShowsEachUnlockedQuestInTurn()
    {
        string folder = Fixture.NewSaveFolder();
        GameManager gm = Fixture.NewGame(1, folder).scene.gameManager;
        gm.questStatus = new[] { 3, 2, 1, 0 };
        // Quest 0 at status 3 and quest 1 at status 2 both count as unlocked, while quest 2 at
        // status 1 does not.
        gm.SaveData();

        Session first = new Session(1, folder);
        Assert.Equal(new[] { 1, 0, 0, 0 }, first.scene.gameManager.newContentPopupShown);
        Assert.Equal("class-card-1", first.scene.Get<SpriteRenderer>("new-content/class").sprite.name);

        Session game = new Session(1, folder);
        Assert.Equal(new[] { 1, 1, 0, 0 }, game.scene.gameManager.newContentPopupShown);
        Assert.Equal("class-card-2", game.scene.Get<SpriteRenderer>("new-content/class").sprite.name);
        Assert.Equal("New class unlocked: the Mage. Starts with more mana.", game.scene.Get<TextMeshProUGUI>("new-content/description").text);

        // After this update, the next start shows the third class and marks index 2 as shown.
        game.scene.gameManager.UpdateMainQuestsStatus(3);
        Session later = new Session(1, folder);
        Assert.Equal("class-card-3", later.scene.Get<SpriteRenderer>("new-content/class").sprite.name);
        Assert.Equal(new[] { 1, 1, 1, 0 }, later.scene.gameManager.newContentPopupShown);
    }

    [Fact]
    public void RevealedTrapCarriesItsCustomEffectUntilRemoved()
    {
        Session game = Fixture.NewRun();
        Cell cell = Fixture.First(game, Cell.contentType.Trap);
        CellContentTrap trap = cell.cellContentTrap.GetComponent<CellContentTrap>();
        trap.trapType = CellContentTrap.Type.damagePerMove;
        Fixture.Open(game, cell);

        // Revealing the trap takes a slot from the custom pool and binds it to the trap, at the
        // trap's position.
        VFXManager vfx = game.scene.cellsManager.vfxManager;
        ParticleSystem effect = vfx.customObjects[0];
        Assert.Same(effect, trap.currentParticleSystem);
        Assert.True(effect.isPlaying);
        Assert.Equal(trap.transform.position, effect.transform.position);
        Assert.Equal(1, vfx.customCounter);

        // Clicking removes the trap, which destroys its effect, and Unity's overloaded equality
        // then reports the destroyed effect as null.
        game.Run("click " + cell.name);
        Assert.True(effect == null);
    }

    [Fact]
    public void VfxRingsReuseTheirSlotsAndStopsStopThem()
    {
        Session game = Fixture.NewRun();
        VFXManager vfx = game.scene.cellsManager.vfxManager;
        CellContentTrap trap = game.scene.Get<CellContentTrap>("cell-0/trap");

        // Three plays fill the ring and wrap the counter back to 0.
        for (int i = 0; i < 3; i++) vfx.PlayPoolVFX(new Vector3(i, 0f, 0f), 5);
        ParticleSystem oldest = vfx.poolObjects[0];
        Assert.Equal(0, vfx.poolCounter);
        // The fourth play reuses slot 0, destroys the oldest effect there and moves the counter on
        // to 1.
        vfx.PlayPoolVFX(new Vector3(9f, 0f, 0f), 6);
        Assert.True(oldest == null);
        Assert.Equal(new Vector3(9f, 0f, 0f), vfx.poolObjects[0].transform.position);
        Assert.True(vfx.poolObjects[1] != null && vfx.poolObjects[2] != null);
        Assert.Equal(1, vfx.poolCounter);

        // After eleven creations for the same trap, the counter is 1 and the trap holds the effect
        // in slot 0.
        for (int i = 0; i < 11; i++) vfx.CreateCustomTrapVFX(trap, 3);
        Assert.Equal(1, vfx.customCounter);
        Assert.Same(vfx.customObjects[0], trap.currentParticleSystem);

        vfx.PlayOneShotVFX(Vector3.zero, 50);
        vfx.PlayOneShotVFX(Vector3.zero, 51);
        // Stopping one id leaves the other effect playing, and StopAllOneShotVFX then stops the
        // rest.
        vfx.StopCertainOneShotVFX(50);
        Assert.False(vfx.oneShotParticleSystems[50].isPlaying);
        Assert.True(vfx.oneShotParticleSystems[51].isPlaying);
        vfx.StopAllOneShotVFX();
        Assert.DoesNotContain(vfx.oneShotParticleSystems, p => p.isPlaying);
    }

    [Fact]
    public void DebugVfxPlaysAtItsFixedPointOnEveryClick()
    {
        Session game = Fixture.NewGame();
        ParticleSystem particles = game.scene.Get<ParticleSystem>("debug-vfx/particles");
        // Waiting alone does not start the effect; it starts only on a click.
        game.Run("wait 0.1");
        Assert.False(particles.isPlaying);

        game.Run("click artifact");
        Assert.True(particles.isPlaying);
        // The effect plays at (0, -4, 0), a fixed point that does not follow the click.
        Assert.Equal(new Vector3(0f, -4f, 0f), particles.transform.position);
    }

    [Fact]
    public void DebugVfxWithoutASystemIgnoresClicks()
    {
        Session game = Fixture.NewGame();
        game.scene.Get<DebugVFX>("debug-vfx").particleSystemGameObject = null;
        // With no particle object set, a click must not throw.
        Assert.Null(Record.Exception(() => game.Run("click artifact")));
    }
}
