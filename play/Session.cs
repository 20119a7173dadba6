/*
 * Drives a text-mode run of the game. The constructor makes itself the static current session, can
 * seed Random and redirect the save folder, and then Load rebuilds the scene. Run parses one
 * command and hands it to Click, Press, a slider set or a wait. Each of these advances the game
 * through Frame, which sends Update to every active object. The static constructor connects
 * Application and SceneManager events to whichever Session was built last, through current. Those
 * events set quit, add notices or ask for a reload, and Run acts on them after the command. Show
 * reads the UI components back into a plain-text screen, using Describe for each cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Assets.SimpleLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of a run: builds the scene, sends Awake and Start, then plays one frame a
/// command (clicks, holds, button presses, sliders, waits) and draws the screen as text.
/// </summary>
public class Session
{
    /// <summary>
    /// Serves as both Time.deltaTime and the loop step for waits and holds, so "wait 0.1" runs
    /// Frame about five times.
    /// </summary>
    public const float FrameTime = 0.02f;
    public const string Help = "commands: click NAME | hold NAME SECONDS | press NAME METHOD [ARG] | slide NAME VALUE | wait SECONDS | show | quit";

    /// <summary>
    /// The event handlers in the static constructor reach the session only through this field, so
    /// constructing a new Session redirects them.
    /// </summary>
    static Session current;

    public Scene scene { get; private set; }
    public bool quit { get; private set; }

    /// <summary>
    /// Set by a scene load request and acted on only at the end of Run, so the scene is rebuilt
    /// after the command has finished its frames.
    /// </summary>
    bool reload;
    /// <summary>
    /// Filled by event handlers and by Run itself, appended after the command's output, then
    /// cleared on every Run.
    /// </summary>
    readonly List<string> notices = new List<string>();

    static Session()
    {
        Application.quitting += () => current.quit = true;
        Application.urlOpened += url => current.notices.Add("open url: " + url);
        SceneManager.loadRequested += index => current.reload = true;
    }

    public Session(int? seed = null, string saveFolder = null)
    {
        current = this;
        // With a seed, the random rolls repeat from run to run.
        if (seed != null) UnityEngine.Random.InitState(seed.Value);
        if (saveFolder != null) Application.persistentDataPath = saveFolder;
        Load();
    }

    /// <summary>
    /// Throws the old scene away and builds it again, as loading scene 0 does.
    /// </summary>
    void Load()
    {
        // Only root objects are destroyed; their children are destroyed with them. The list is
        // taken as an array before any Destroy runs.
        foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null).ToArray()) UnityEngine.Object.Destroy(go);
        scene = new Scene();
        // The live set is taken once, so every live object gets Awake before any gets Start.
        GameObject[] live = GameObject.all.Where(g => g.activeInHierarchy).ToArray();
        foreach (GameObject go in live) go.SendMessage("Awake");
        foreach (GameObject go in live) go.SendMessage("Start");
    }

    /// <summary>
    /// Runs one command line and returns what it has to say (the screen for show).
    /// </summary>
    public string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return string.Empty;
        string output = string.Empty;
        // A lone word other than show or quit becomes help, so "click" alone prints Help instead
        // of reading words[1]. A guarded case with too few words also falls to default, for
        // example "hold card".
        switch (words.Length > 1 || words[0] == "show" || words[0] == "quit" ? words[0] : "help")
        {
            case "click": output = Click(words[1], 0f); break;
            case "hold" when words.Length > 2: output = Click(words[1], Number(words[2])); break;
            case "press" when words.Length > 2: Press(words[1], words[2], words.Length > 3 ? words[3] : null); break;
            // One frame follows the new value, so Update can react to it.
            case "slide" when words.Length > 2: Find(words[1]).GetComponent<Slider>().value = Number(words[2]); Frame(); break;
            case "wait": for (float t = 0f; t < Number(words[1]); t += FrameTime) Frame(); break;
            case "show": output = Show(); break;
            case "quit": quit = true; break;
            default: output = Help; break;
        }
        // The reload waits until the command ends. Notices added before it stay and are reported
        // together with "scene loaded again".
        if (reload)
        {
            reload = false;
            Load();
            notices.Add("scene loaded again");
        }
        if (quit) notices.Add("quit");
        // The output comes first, then the notices, and empty strings are dropped. A plain click
        // followed by a quit event yields just "quit".
        output = string.Join("\n", new[] { output }.Concat(notices).Where(s => s.Length > 0));
        notices.Clear();
        return output;
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same on any machine; text that is not a
    /// number throws.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// An unknown name throws ArgumentException, which ends the command instead of adding a notice.
    /// </summary>
    GameObject Find(string name) =>
        scene.objects.TryGetValue(name, out GameObject go) ? go : throw new ArgumentException("no object named " + name);

    /// <summary>
    /// One frame of Update on every active object.
    /// </summary>
    void Frame()
    {
        Time.deltaTime = FrameTime;
        // Works on a copy, because an Update may add or remove objects. The null check skips
        // objects destroyed earlier in the same pass.
        foreach (GameObject go in GameObject.all.ToArray())
        {
            if (go != null && go.activeInHierarchy) go.SendMessage("Update");
        }
        // mouseDown lasts for exactly one frame after a press.
        Input.mouseDown = false;
    }

    /// <summary>
    /// A press on the named object, or on the first active object under it with an enabled collider
    /// (so a cell's name reaches its card once the cell is open); held for the given seconds, with
    /// OnMouseDrag every frame, then released. A hold tells the tooltip it showed.
    /// </summary>
    string Click(string name, float seconds)
    {
        // The named object is tried first, then the objects whose names start with name + "/", in
        // the dictionary's order. The first one that is active and has an enabled Collider2D takes
        // the press.
        GameObject target = new[] { Find(name) }.Concat(scene.objects.Where(o => o.Key.StartsWith(name + "/")).Select(o => o.Value))
            .FirstOrDefault(go => go.activeInHierarchy && go.GetComponent<Collider2D>() != null && go.GetComponent<Collider2D>().enabled);
        if (target == null) return name + ": nothing to click there";
        // Both flags are set before OnMouseDown; the first Frame then clears mouseDown while
        // mouseHeld stays until release.
        Input.mouseDown = Input.mouseHeld = true;
        target.SendMessage("OnMouseDown");
        Frame();
        string seen = string.Empty;
        // "hold card 0.5" runs about 25 extra frames, each followed by OnMouseDrag. A plain click
        // sends no drag at all.
        for (float t = 0f; t < seconds; t += FrameTime)
        {
            Frame();
            target.SendMessage("OnMouseDrag");
        }
        // The tooltip is read before OnMouseUp, because content scripts such as the coin card hide
        // it there.
        if (seconds > 0f && scene.cellsManager.tooltip.activeSelf) seen = "tooltip: " + Texts("tooltip");
        Input.mouseHeld = false;
        target.SendMessage("OnMouseUp");
        target.SendMessage("OnMouseUpAsButton");
        return seen;
    }

    /// <summary>
    /// What a UI button bound in the inspector calls: the method on the object's scripts, or
    /// SetActive on the object itself.
    /// </summary>
    void Press(string name, string method, string argument)
    {
        GameObject go = Find(name);
        // SetActive needs "true" or "false" as argument. Any other method name is sent to the
        // object's scripts with the argument as a string, or null if none was given.
        if (method == "SetActive") go.SetActive(bool.Parse(argument));
        else go.SendMessage(method, argument);
        Frame();
    }

    string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// The texts under an object, in order, joined by " | ".
    /// </summary>
    string Texts(string name) => string.Join(" | ", scene.objects.Where(o => o.Key.StartsWith(name + "/") && o.Value.GetComponent<TextMeshProUGUI>() != null)
        .Select(o => o.Value.GetComponent<TextMeshProUGUI>().text).Where(t => t.Length > 0)).Replace("\n", " ");

    /// <summary>
    /// The screen as text: the HUD and board while a run is on, the open popups, the map and journal.
    /// </summary>
    public string Show()
    {
        StringBuilder s = new StringBuilder();
        CellsManager cm = scene.cellsManager;
        // The HUD and the board are shown only once at least one cell is open.
        if (scene.cells.Any(c => c.isOpen))
        {
            s.AppendLine($"HUD: {Text("hud/hp")} | {Text("hud/mana")} | {Text("hud/atk")} | {Text("hud/armor")} | {Text("hud/coins")} | {Text("hud/gems")} | {Text("hud/experience")}");
            s.AppendLine("Skills: " + string.Join("  ", cm.allSkillCards.Select(k => $"[{k.name} {k.referenceSkill?.name ?? "empty"} {k.textCardMana.text} {k.textCardMain.text} cd {k.skillCooldownCurrent}{(k.isBlocked ? " blocked" : "")}{(k.isSelected ? " chosen" : "")}{(k.notEnoughManaSign.activeSelf ? " low-mana" : "")}]"))
                + $"  [class-skill cd {scene.Get<ClassSkill>("class-skill").skillCooldownCurrent}]");
            s.AppendLine($"Board: tier {cm.tier}, floor {cm.currentFloor}");
            // The first 25 cells are printed as a 5 by 5 grid, row by row. Each name is padded to
            // 8 characters and each description to 30, and trailing spaces are trimmed.
            for (int row = 0; row < 5; row++)
            {
                s.AppendLine(string.Concat(scene.cells.Skip(row * 5).Take(5).Select(c => $"{c.name,-8}{Describe(c),-30}")).TrimEnd());
            }
        }
        if (scene.gameManager.UICore.activeSelf) s.AppendLine("Buttons: " + (cm.settingsPopupLite.settingsLiteButton.activeSelf ? "settings-lite-button " : "") + (cm.retreatPopup.retreatButton.activeSelf ? "retreat-button" : ""));
        else s.AppendLine("UI hidden");
        foreach (string popup in new[] { "tooltip", "summary", "note-popup", "tutorial", "new-content" }.Where(p => Find(p).activeSelf))
        {
            s.AppendLine($"Popup {popup}: {Texts(popup)}");
        }
        if (cm.textCombat.gameObject.activeSelf) s.AppendLine("Combat text: " + cm.textCombat.text);
        s.AppendLine($"Settings: {scene.Get<Image>("settings/language").sprite?.name} | {Text("settings/music-text")} | {Text("settings/sfx-text")} | lite: {Text("settings-lite/music-text")} | {Text("settings-lite/sfx-text")}");
        // Only a difficulty of 1 reads as hard; every other value prints easy.
        s.AppendLine($"Difficulty: {(cm.difficultyController.difficulty == 1 ? "hard" : "easy")} | {Find("localized-text").GetComponent<UnityEngine.UI.Text>().text} | language: {scene.Get<Dropdown>("language-dropdown").captionText.text}");
        foreach (AdventureStarter node in scene.nodes)
        {
            // The lock wins over both stars, and the second star wins over the first, so a node
            // with both stars lit prints "both done".
            string status = node.mapQuestLock.activeSelf ? "locked" : node.mapQuestStar1Full.activeSelf ? "both done" : node.mapQuestStar0Full.activeSelf ? "main done" : "open";
            s.AppendLine($"{node.name}: {status}");
            if (node.content.activeSelf)
            {
                s.AppendLine($"  {node.textQuestHeader.text}: {node.textQuestDescription.text.Replace("\n", " ")}");
                s.AppendLine($"  main: {node.textQuest0Name.text} - {node.textQuest0Status.text} | optional: {node.textQuest1Name.text} - {node.textQuest1Status.text}");
                s.AppendLine($"  artifact: {node.textQuestItemName.text} {node.textQuestItemEffect.text.Replace("\n", " ")}");
                s.AppendLine($"  {node.textTotalProgress.text} | bar {node.questProgressBarSlider.value}/{node.questProgressBarSlider.maxValue}");
            }
        }
        // Rich-text tags are the renderer's business: the screen shows the words.
        return Regex.Replace(s.ToString(), "<[^>]+>", string.Empty).TrimEnd();
    }

    /// <summary>
    /// A cell as the player sees it: closed cells by state (and a revealed icon), open ones by card.
    /// </summary>
    static string Describe(Cell c)
    {
        if (!c.isOpen)
        {
            // A closed cell is reported as blocked before dimmed, and as lit otherwise, followed
            // by the revealed icon's sprite name when it has one.
            string state = c.isBlocked ? "blocked" : c.isDimmed ? "dim" : "lit";
            return c.spriteRendererRevealIcon.sprite != null ? state + " " + c.spriteRendererRevealIcon.sprite.name : state;
        }
        switch (c.cellContentType)
        {
            // An empty open cell shows its floor text when it has any, and "open" otherwise.
            case Cell.contentType.Empty: return c.textCurrentFloor.text.Length > 0 ? c.textCurrentFloor.text : "open";
            case Cell.contentType.Exit: return c.cellContentExit.GetComponent<CellContentExit>().isLocked ? "exit locked" : "exit";
            case Cell.contentType.Enemy:
                CellContentEnemy e = c.cellContentEnemy.GetComponent<CellContentEnemy>();
                // The flags are appended in a fixed order, for example "slime 4hp 2atk boss key".
                string flags = (e.isBoss ? " boss" : "") + (e.enemyKeyIcon.activeSelf ? " key" : "") + (e.isSleeping ? " zz" : "") + (e.isLeader ? " lead" : "")
                    + (e.isDefender ? " def" : "") + (e.isPrepared ? " prep" : "") + (e.isMarkedByWarlock ? " mark" : "");
                return $"{e.enemySpriteRenderer.sprite?.name} {e.enemyHP}hp {e.enemyATK}atk{flags}";
            case Cell.contentType.Coins: return "coins " + c.cellContentCoins.GetComponent<CellContentCoins>().textCoinsAmount.text;
            case Cell.contentType.Health: return "health " + c.cellContentHealth.GetComponent<CellContentHealth>().textHealthAmount.text;
            case Cell.contentType.Mana: return "mana " + c.cellContentMana.GetComponent<CellContentMana>().textManaAmount.text;
            case Cell.contentType.Gems: return "gems " + c.cellContentGems.GetComponent<CellContentGems>().textGemsAmount.text;
            case Cell.contentType.Event: return "event difficulty " + c.cellContentEvent.GetComponent<CellContentEvent>().eventDifficulty;
            case Cell.contentType.Trap:
                CellContentTrap trap = c.cellContentTrap.GetComponent<CellContentTrap>();
                return $"trap {trap.trapType} {trap.trapManacost}mp";
            case Cell.contentType.Skill: return "skill " + c.cellContentSkill.GetComponent<SpriteRenderer>().sprite?.name;
            case Cell.contentType.AreaEffect:
                CellContentAreaEffect area = c.cellContentAreaEffect.GetComponent<CellContentAreaEffect>();
                return $"area {area.areaSubtype} {area.counterValueCurrent}";
            case Cell.contentType.Action: return "action " + c.cellContentAction.GetComponent<CellContentAction>().actionType;
            case Cell.contentType.Fortune: return "fortune " + c.cellContentFortune.GetComponent<CellContentFortune>().fortuneType;
            // Any other content type prints its lowercased enum name, so QuestItem becomes
            // "questitem".
            default: return c.cellContentType.ToString().ToLowerInvariant();
        }
    }
}
