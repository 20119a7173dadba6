/*
 * Covers the full and lite settings panels, starting a new game, the language flags and the
 * difficulty picker through Session commands. Each test checks both the live scene objects and
 * what a new Session reads back from the same save folder. The volume sliders change the
 * GameManager values and the matching AudioSources at once, while saving happens on ExitGame,
 * SetDifficulty or SaveData. A new game deletes the save files and reloads the scene, so the tests
 * compare the scene reference and the folder contents afterwards.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SettingsSetTheVolumesOpenThePrivacyLinkAndSaveOnExit()
    {
        string folder = Fixture.NewSaveFolder();
        Session game = Fixture.NewGame(1, folder);
        game.Run("slide settings/music 0.8");
        game.Run("slide settings/sfx 0.3");

        Assert.Equal((0.8f, 0.3f), (game.scene.gameManager.volumeMusic, game.scene.gameManager.volumeEffects));
        // The music slider is applied to the music source at once, not only stored.
        Assert.Equal(0.8f, game.scene.Get<AudioSource>("sound/music").volume);
        Assert.Contains("Settings: flag-english | Music volume: 0.8 | Effects volume: 0.3", game.Run("show"));
        Assert.Equal("open url: https://www.studio.example/pp.html", game.Run("press settings OpenPrivacyPolicyURL"));
        // ExitGame quits and also saves, since the new Session below reads these volumes back.
        Assert.Equal("quit", game.Run("press settings ExitGame"));

        Session again = new Session(1, folder);
        Assert.Equal((0.8f, 0.3f), (again.scene.gameManager.volumeMusic, again.scene.gameManager.volumeEffects));
        // The loaded volume also sets the slider's position.
        Assert.Equal(0.8f, again.scene.Get<Slider>("settings/music").value);
    }

    [Fact]
    public void NewGameDeletesEverySaveAndBuildsTheSceneAgain()
    {
        string folder = Fixture.NewSaveFolder();
        Session game = Fixture.NewGame(1, folder);
        game.Run("press difficulty SetDifficulty 1");
        game.scene.cellsManager.tasksManager.IncrementTaskProgress(3, 2);
        game.scene.gameManager.playerCoins = 9;
        game.scene.gameManager.SaveData();
        // These extra save files are there to check that a new game deletes them as well.
        foreach (string save in new[] { "playerChests", "playerInventoryArmor", "playerInventoryHelmet", "playerInventoryWeapon" })
        {
            File.WriteAllText(Path.Combine(folder, save + ".save"), "{}");
        }
        // A file that is not a save must survive the wipe.
        File.WriteAllText(Path.Combine(folder, "notes.txt"), "kept");
        Scene old = game.scene;

        Assert.Equal("scene loaded again", game.Run("press settings StartNewGame"));

        // The scene object is replaced, so any reference kept from before points at the discarded
        // scene.
        Assert.NotSame(old, game.scene);
        Assert.Equal(new[] { "notes.txt" }, Directory.GetFiles(folder).Select(Path.GetFileName));
        Assert.Equal(0, game.scene.gameManager.playerCoins);
        Assert.Equal(0, game.scene.cellsManager.difficultyController.difficulty);
        // With no save left, every value starts again from its default.
        Assert.Equal(0, game.scene.cellsManager.tasksManager.tasksProgress[3]);
    }

    [Fact]
    public void LanguageFlagFollowsEachLanguageAndAnUnknownOneKeepsIt()
    {
        Session game = Fixture.NewGame();
        Image flag = game.scene.Get<Image>("settings/language");
        foreach (string language in new[] { "English", "Russian", "Chinese", "Spanish", "German", "French" })
        {
            game.scene.gameManager.localizationLanguage = language;
            game.Run("press settings LocalizeSettings");
            // The flag sprite's name is the language name in lower case.
            Assert.Equal("flag-" + language.ToLowerInvariant(), flag.sprite.name);
        }
        game.scene.gameManager.localizationLanguage = "Klingon";
        game.Run("press settings LocalizeSettings");
        // An unknown language keeps the previous flag, which here is French from the last pass of
        // the loop.
        Assert.Equal("flag-french", flag.sprite.name);
    }

    [Fact]
    public void SettingsLiteSetsTheVolumesShowsItsButtonAndSavesOnExit()
    {
        string folder = Fixture.NewSaveFolder();
        Session game = Fixture.NewGame(1, folder);
        game.scene.gameManager.isTutorialTooltipsFinished = true;
        game.Run("click node-1");
        Assert.Contains("Buttons: settings-lite-button", game.Run("show"));

        game.Run("slide settings-lite/music 0.2");
        game.Run("slide settings-lite/sfx 0.4");
        Assert.Equal("Music volume: 0.2", game.scene.Get<TextMeshProUGUI>("settings-lite/music-text").text);
        Assert.Equal(0.2f, game.scene.Get<AudioSource>("sound/music").volume);
        // Opening a cell plays a one-shot sound, and that sound's volume shows the effects
        // setting.
        Fixture.Open(game, game.scene.cells.First(c => !c.isOpen && c.cellContentType == Cell.contentType.Empty));
        Assert.Equal(0.4f, game.scene.Get<AudioSource>("sound/sfx").lastOneShotVolume);

        Assert.Equal("quit", game.Run("press settings-lite ExitGame"));
        GameManager saved = new Session(1, folder).scene.gameManager;
        Assert.Equal((0.2f, 0.4f), (saved.volumeMusic, saved.volumeEffects));
    }

    [Fact]
    public void HardDifficultyIsSavedAndBoostsEnemies()
    {
        string folder = Fixture.NewSaveFolder();
        // SetDifficulty saves at once, since only a new Session reads the choice back here.
        Fixture.NewGame(1, folder).Run("press difficulty SetDifficulty 1");

        Session game = new Session(1, folder);
        Assert.True(game.scene.Get<SpriteRenderer>("difficulty/hard").enabled);
        Assert.False(game.scene.Get<SpriteRenderer>("difficulty/easy").enabled);
        Assert.True(game.scene["difficulty/tab-hard/content"].activeSelf);
        Assert.False(game.scene["difficulty/tab-easy/content"].activeSelf);
        game.scene.gameManager.isTutorialTooltipsFinished = true;
        game.Run("click node-1");

        CellContentEnemy[] enemies = game.scene.cells.Where(c => c.cellContentType == Cell.contentType.Enemy).Select(c => c.cellContentEnemy.GetComponent<CellContentEnemy>()).ToArray();
        Assert.Equal(3, enemies.Length);
        // On hard, enemies have HP 5 or 4 and ATK 2, compared with HP 3 or 2 and ATK 1 in the easy
        // test below.
        Assert.All(enemies, e => Assert.Contains((e.enemyHP, e.enemyATK), new[] { (5, 2), (4, 2) }));
    }

    [Fact]
    public void EasyAgainClearsTheHardChoiceAndLeavesEnemiesAsTheyAre()
    {
        Session game = Fixture.NewGame();
        game.Run("press difficulty SetDifficulty 1");
        // Switching back to easy undoes every hard marker.
        game.Run("press difficulty SetDifficulty 0");
        Assert.False(game.scene.Get<SpriteRenderer>("difficulty/hard").enabled);
        Assert.True(game.scene.Get<SpriteRenderer>("difficulty/easy").enabled);
        Assert.True(game.scene["difficulty/tab-easy/content"].activeSelf);
        Assert.False(game.scene["difficulty/tab-hard/content"].activeSelf);

        game.scene.gameManager.isTutorialTooltipsFinished = true;
        game.Run("click node-1");
        Assert.All(game.scene.cells.Where(c => c.cellContentType == Cell.contentType.Enemy),
            c => Assert.Contains((c.cellContentEnemy.GetComponent<CellContentEnemy>().enemyHP, c.cellContentEnemy.GetComponent<CellContentEnemy>().enemyATK), new[] { (3, 1), (2, 1) }));
    }
}
