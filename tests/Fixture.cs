using System;
using System.IO;
using System.Linq;

/// <summary>
/// Games for the tests: the scene the start builds, a fixed seed and a save folder of its own.
/// </summary>
public static class Fixture
{
    public static string NewSaveFolder() => Path.Combine(Path.GetTempPath(), "card-dungeon-tests", Guid.NewGuid().ToString("N"));

    public static Session NewGame(int seed = 1, string saveFolder = null) => new Session(seed, saveFolder ?? NewSaveFolder());

    /// <summary>
    /// A run started from node-1, with the tutorial already seen.
    /// </summary>
    public static Session NewRun(int seed = 1)
    {
        Session game = NewGame(seed);
        game.scene.gameManager.isTutorialTooltipsFinished = true;
        game.Run("click node-1");
        return game;
    }

    public static Cell First(Session game, Cell.contentType type) => game.scene.cells.First(c => c.cellContentType == type);

    /// <summary>
    /// Opens the cell with a click, after lighting and unblocking it.
    /// </summary>
    public static void Open(Session game, Cell cell)
    {
        cell.isDimmed = false;
        cell.isBlocked = false;
        game.Run("click " + cell.name);
    }
}
