/*
 * Checks that game state written to a save folder is read back by a new Session built on the same
 * folder, and that broken or short save files leave the default values in place. Each test gets
 * its own folder from Fixture.NewSaveFolder, so saves from one test cannot reach another. Building
 * a second Session on that folder acts as a restart of the game.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SaveTests
{
    [Fact]
    public void PlayerDataAndTaskProgressSurviveANewScene()
    {
        string folder = Fixture.NewSaveFolder();
        Session game = Fixture.NewGame(1, folder);
        // Setting the tooltip flag first lets the click on node-1 start the run without the
        // tutorial popup getting in the way.
        game.scene.gameManager.isTutorialTooltipsFinished = true;
        game.Run("click node-1");
        Cell note = Fixture.First(game, Cell.contentType.Note);
        Fixture.Open(game, note);
        game.Run("click " + note.name);
        game.Run("press note-popup CloseNotePopup");
        game.scene.gameManager.playerGems = 4;
        // Leaving through settings is what writes the save, so the new Session below only sees
        // these values if ExitGame saved them.
        game.Run("press settings ExitGame");

        Session again = new Session(1, folder);
        GameManager gm = again.scene.gameManager;
        // Experience 5 comes from the note read above, gems 4 from the direct assignment, and the
        // run count of 1 from starting node-1.
        Assert.Equal((5, 4, 1), (gm.playerExperience, gm.playerGems, gm.adventureRunsCount[0]));
        // The run ended by exiting rather than losing, so it still counts as pending after the
        // restart.
        Assert.True(gm.isAdventurePending);
        Assert.True(gm.isTutorialTooltipsFinished);
        // Reading the note advanced task 40 by one.
        Assert.Equal(1, again.scene.cellsManager.tasksManager.tasksProgress[40]);
        Assert.Contains("Runs: 1, best floor: 0, best score: 0", again.Run("show"));
    }

    /// <summary>
    /// Unreadable saves keep the inspector values; a task save from a shorter list fills only
    /// its own entries.
    /// </summary>
    [Fact]
    public void BrokenSavesKeepTheInspectorValues()
    {
        string folder = Fixture.NewSaveFolder();
        Directory.CreateDirectory(folder);
        // The player save is cut off partway through its JSON, so the 4 coins in it must not come
        // through.
        File.WriteAllText(Path.Combine(folder, "playerData.save"), "{\"coinsSaveData\":4,\"questStat");
        // A bare array and a JSON null carry no fields to read, so difficulty and tasks keep their
        // defaults.
        File.WriteAllText(Path.Combine(folder, "difficultyData.save"), "[1]");
        File.WriteAllText(Path.Combine(folder, "tasksData.save"), "null");

        Session game = new Session(1, folder);
        GameManager gm = game.scene.gameManager;
        Assert.Equal(0, gm.playerCoins);
        Assert.Equal(new[] { 1, 0, 0, 0 }, gm.questStatus);
        // These are the values the scene starts with, for example music volume 0.5 and class 1.
        Assert.Equal((0.5f, 1), (gm.volumeMusic, gm.playerClassId));
        Assert.Equal(0, game.scene.cellsManager.difficultyController.difficulty);
        Assert.Equal(new int[41], game.scene.cellsManager.tasksManager.tasksProgress);
        Assert.Contains("node-1: open", game.Run("show"));

        // A two-entry list fills indices 0 and 1 only, and the other 39 of the 41 tasks stay at
        // zero.
        File.WriteAllText(Path.Combine(folder, "tasksData.save"), "{\"tasksProgressSaveData\":[4,5]}");
        int[] tasks = new Session(1, folder).scene.cellsManager.tasksManager.tasksProgress;
        Assert.Equal(41, tasks.Length);
        Assert.Equal(new[] { 4, 5, 0 }, tasks.Take(3));
    }
}
