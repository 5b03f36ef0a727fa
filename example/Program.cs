// The host: builds the two scenes in code as the Unity scenes hold them (art left out), runs the frames
// and turns typed commands into the player's clicks and taps. The screen is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene builders below mirror the two Unity scenes object by object. The host's only state is
/// the buttons table, which each builder empties and refills so that Command and Screen see only
/// the loaded scene's buttons.
/// </summary>
public static class Program
{
    // The loaded scene's buttons: what each command clicks and what the click does
    private static Dictionary<string, (GameObject button, Action<string> click)> buttons = new Dictionary<string, (GameObject, Action<string>)>();

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        // Reads until the input ends, when ReadLine gives null.
        while ((line = Console.ReadLine()) != null)
            Console.WriteLine(Command(line));
    }

    // Starts the game in the main menu
    public static void Start()
    {
        // A finished run leaves timeScale at 0, as the tests check, and deltaTime is timeScale /
        // 60, so without this reset every frame of a new start would stand still.
        Time.timeScale = 1f;
        // The array index is the build index that LoadScene takes: 0 builds the main menu and 1
        // the game.
        SceneManager.scenes = new Action[] { MainMenu, Game };
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    // Does what the command says, runs a frame and returns the screen
    public static string Command(string line)
    {
        // Only the first space splits, so "name Ann Lee" gives the command "name" and the text
        // "Ann Lee"; an empty line gives the command "", which no button has, so it is refused.
        string[] words = line.Trim().Split(' ', 2);
        string text = words.Length > 1 ? words[1] : string.Empty;
        if (words[0] == "wait")
        {
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                return "wait SECONDS";
            // With the frame at the end, this runs Math.Round(seconds * 60) frames and at least
            // one: "wait 0.3" runs 17 here and one after, 18 frames of 1/60 s.
            for (int i = 1; i < Math.Round(seconds * 60); i++)
                Engine.Frame();
        }
        else if (buttons.TryGetValue(words[0], out var button) && button.button.activeInHierarchy)
            button.click(text);
        else
            return "\"" + line + "\" is no command on this screen";
        Engine.Frame();
        return Screen();
    }

    // Each active text and field, the ant, the track and the lives shown
    public static string Screen()
    {
        List<string> lines = new List<string>();
        int lives = 0;
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            Vector2 p = o.GetComponent<RectTransform>().anchoredPosition;
            string at = " at (" + p.x.ToString("0") + ", " + p.y.ToString("0") + ")";
            if (o.GetComponent<Text>() != null)
                lines.Add((o.name + ": " + o.GetComponent<Text>().text).Replace("\n", "\n    "));
            if (o.GetComponent<InputField>() != null)
                lines.Add(o.name + ": [" + o.GetComponent<InputField>().text + "]");
            if (o.tag == "Player")
                lines.Add("ant" + at + ", " + (o.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color.Equals(Color.red) ? "red" : "white"));
            // Copies of the prefabs carry PuddleScript; the prefabs themselves sit under the
            // inactive Prefabs object, so the filter above skips them.
            if (o.GetComponent<PuddleScript>() != null)
                lines.Add(o.tag + " " + o.name + at);
            else if (o.tag == "Life")
                lives++;
        }
        if (lives > 0)
            lines.Add("lives: " + lives);
        lines.Add("commands: " + string.Join(", ", buttons.Where(b => b.Value.button.activeInHierarchy).Select(b => b.Key)) + ", wait");
        return string.Join("\n", lines) + "\n";
    }

    // Scene 0: the main menu
    private static void MainMenu()
    {
        // LoadScene has already emptied the engine's objects, and this drops the last scene's
        // buttons along with them.
        buttons.Clear();
        GameObject canvas = new GameObject("Canvas");
        MainmenuScript menu = canvas.AddComponent<MainmenuScript>();
        GameObject menuPanel = Make("MenuPanel", canvas.transform);
        Click("play", Make("PlayButton", menuPanel.transform), s => menu.playgame());
        Click("leaderboard", Make("LeaderBoardButton", menuPanel.transform), s => menu.OpenLeaderBoard());
        LeaderBoard(canvas.transform, menu.Goback);
    }

    // Scene 1: the game
    private static void Game()
    {
        buttons.Clear();
        GameObject canvas = new GameObject("Canvas");
        MainScript main = canvas.AddComponent<MainScript>();
        // The tests measure against some of these: a speed change between 9 and 11 s of play, the
        // first pickup between 15 and 17 s, and never three enemies in a row in one lane.
        main.speed = 5;
        main.acceleration = .2f;
        main.levelUpSec = 10;
        main.lifeSpawnSec = 15;
        main.puddleDistance = 5;
        main.repeatLimit = 2;
        main.redTime = .5f;
        main.redSpeedMultipler = 2;
        // Prefabs, kept out of the frame so that only their copies run
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        main.puddle = Prefab("puddle", "Enemy", prefabs.transform);
        main.rock = Prefab("rock", "Enemy", prefabs.transform);
        main.lifeObj = Prefab("life", "Life", prefabs.transform);

        GameObject gamePanel = Make("GamePanel", canvas.transform);
        MovementScript movement = gamePanel.AddComponent<MovementScript>();
        movement.HorizontalMoveTime = .3f;
        movement.deadline = 50;
        // The panel itself is the move button, so the "move" command clicks the whole game panel.
        movement.oB = gamePanel.AddComponent<Button>();
        Click("move", gamePanel, s => movement.Move());
        GameObject tap = Make("Tap", gamePanel.transform);
        Make("TapText", tap.transform).AddComponent<Text>().text = "Tap to start";
        Click("tap", tap, s => main.TapToStart());
        Make("Background", gamePanel.transform, 0, 1152).tag = "Background";
        // The ant starts at x -200, in the left of the two lanes at -200 and 200 that the tests
        // expect.
        GameObject player = Make("Player", gamePanel.transform, -200, -800);
        player.tag = "Player";
        player.AddComponent<Animator>();
        // The player and the prefabs share 100 by 100 boxes, so the engine reports a contact once
        // both offsets between their summed positions are under 100: a same-lane enemy 80 above
        // the ant gives 80 * 2 = 160 < 200.
        player.AddComponent<Collider2D>().size = new Vector2(100, 100);
        player.AddComponent<TriggerScript>();
        // The ant's body as MainScript.antColor walks it: nine parts, parts 3 to 8 with two children
        GameObject body = Make("Body", player.transform);
        for (int i = 0; i < 9; i++)
        {
            GameObject part = Make("Part " + i, body.transform);
            part.AddComponent<SpriteRenderer>();
            for (int j = 0; i >= 3 && j < 2; j++)
                Make("Part " + i + "." + j, part.transform).AddComponent<SpriteRenderer>();
        }
        Make("antmetre", gamePanel.transform).AddComponent<Text>();
        for (int i = 0; i < 3; i++)
            Make("Life " + i, gamePanel.transform).tag = "Life";

        GameObject menuPanel = Make("MenuPanel", canvas.transform);
        Make("LastScoreText", menuPanel.transform).AddComponent<Text>();
        InputField nickname = Make("NicknameField", menuPanel.transform).AddComponent<InputField>();
        Click("name", nickname.gameObject, s =>
        {
            nickname.text = s;
            main.GetName(s);
        });
        Click("restart", Make("RestartButton", menuPanel.transform), s => main.restart());
        Click("menu", Make("MenuButton", menuPanel.transform), s => main.mainmenu());
        Click("leaderboard", Make("LeaderBoardButton", menuPanel.transform), s => main.OpenLeaderBoard());
        menuPanel.SetActive(false);
        LeaderBoard(canvas.transform, main.Goback);
    }

    // Inactive; the names in child 2 and the scores in child 3
    private static void LeaderBoard(Transform canvas, Action back)
    {
        // The order of the Make calls fixes the child indices: Title 0, BackButton 1, Names 2 and
        // Scores 3.
        GameObject panel = Make("LeaderBoardPanel", canvas);
        Make("Title", panel.transform).AddComponent<Text>().text = "Leaderboard";
        Click("back", Make("BackButton", panel.transform), s => back());
        Make("Names", panel.transform).AddComponent<Text>();
        Make("Scores", panel.transform).AddComponent<Text>();
        panel.SetActive(false);
    }

    private static GameObject Prefab(string name, string tag, Transform holder)
    {
        GameObject prefab = Make(name, holder);
        prefab.tag = tag;
        prefab.AddComponent<PuddleScript>();
        prefab.AddComponent<Collider2D>().size = new Vector2(100, 100);
        return prefab;
    }

    private static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent);
        // The position is relative to the parent; the engine adds up the parents' positions when
        // it checks contacts.
        o.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return o;
    }

    private static void Click(string command, GameObject button, Action<string> click)
    {
        buttons[command] = (button, click);
    }
}
