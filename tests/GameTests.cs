// One test a job of the game, in the scenes that the start builds, frame by frame. The engine's state is
// static, so they stand in one class, which xunit runs one test at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// A board of ten rows with only the first filled: each of the nine others shows "-" on its own
    /// line.
    /// </summary>
    private static readonly string empty = string.Concat(Enumerable.Repeat("\n-", 9));

    /// <summary>
    /// Runs before every test. DeleteAll empties the keys in memory only, so the file from earlier
    /// runs stays until a Save, and Start loads the main menu with timeScale back at 1.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Program.Start();
    }

    private static GameObject Find(string name)
    {
        // Objects are searched in creation order, and First throws when no object has the name;
        // loading a scene empties the list, so any match comes from the current scene.
        return Engine.objects.First(o => o.name == name);
    }

    private static string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    private static Vector2 At(GameObject o)
    {
        return o.GetComponent<RectTransform>().anchoredPosition;
    }

    private static int Lives()
    {
        // Counts the life icons only: pickups are copies of the prefab named "life" and miss the
        // case-sensitive "Life " prefix.
        return Engine.objects.Count(o => o.name.StartsWith("Life ") && o.activeSelf);
    }

    // The enemies and pickups on the track
    private static List<GameObject> Track()
    {
        return Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<PuddleScript>() != null).ToList();
    }

    // One frame; with dodge, the ant leaves the lane of the next enemy and takes the lane of the next pickup
    private static void Frame(bool dodge)
    {
        float x = At(Find("Player")).x;
        // next is the lowest track object still above y -750, that is, not yet level with the ant
        // at -800.
        GameObject next = Track().Where(o => At(o).y > -750).OrderBy(o => At(o).y).FirstOrDefault();
        // The product of the x values is positive when both are in the same lane, so the ant moves
        // when an enemy shares its lane or a pickup does not. For example, the ant at -200 and a
        // rock at -200 give 40000 > 0 and Enemy, true == true, so it moves.
        if (dodge && next != null && (At(next).x * x > 0) == (next.tag == "Enemy"))
            Program.Command("move");
        else
            Engine.Frame();
    }

    // Plays until the run ends, and returns the distance shown
    private static string GameOver()
    {
        // Gives up after 300 s of frames; the menu panel showing marks the end of the run.
        for (int i = 0; i < 60 * 300 && !Find("MenuPanel").activeSelf; i++)
            Frame(false);
        // The score text is "Game over", a blank line and the distance, so its last line is the
        // distance.
        return Text("LastScoreText").Split('\n').Last();
    }

    private static void Play()
    {
        Program.Command("play");
        Program.Command("tap");
    }

    [Fact]
    public void MainMenuShowsTheLeaderBoardAndPlays()
    {
        PlayerPrefs.SetString("scoreName0", "Ann");
        PlayerPrefs.SetString("scoreString0", "1.2 m");
        Program.Command("leaderboard");
        Assert.Equal("Ann" + empty, Text("Names"));
        Assert.Equal("1.2 m" + empty, Text("Scores"));
        Assert.False(Find("MenuPanel").activeSelf);
        Program.Command("back");
        Assert.True(Find("MenuPanel").activeSelf);
        Assert.False(Find("LeaderBoardPanel").activeSelf);
        Program.Command("play");
        Assert.NotNull(Find("Canvas").GetComponent<MainScript>());
    }

    [Fact]
    public void GameStandsStillUntilTheTap()
    {
        PlayerPrefs.SetString("nickname", "Bob");
        Program.Command("play");
        // Before the tap, five seconds of frames move nothing and spawn nothing.
        Program.Command("wait 5");
        Assert.Equal("0.0 cm", Text("antmetre"));
        Assert.Empty(Track());
        Assert.Equal("Bob", Find("NicknameField").GetComponent<InputField>().text);
        Program.Command("tap");
        Assert.False(Find("Tap").activeSelf);
        Program.Command("wait 1");
        Assert.NotEqual("0.0 cm", Text("antmetre"));
    }

    [Fact]
    public void AntmetreRisesInCmThenInMAndTheSpeedLevelsUp()
    {
        Play();
        MainScript main = Find("Canvas").GetComponent<MainScript>();
        float speed = main.totalSpeed;
        // Nine seconds is under levelUpSec, 10, so the speed must be unchanged; two more seconds
        // pass it.
        for (int i = 0; i < 60 * 9; i++)
            Frame(true);
        Assert.Equal(speed, main.totalSpeed);
        Assert.EndsWith(" cm", Text("antmetre"));
        // The track has scrolled down and back round
        Assert.InRange(At(Find("Background")).y, -1151, 1151);
        for (int i = 0; i < 60 * 2; i++)
            Frame(true);
        Assert.True(main.totalSpeed > speed);
        // Runs on until the reading leaves cm; the first reading in metres must be exactly 1.0 m.
        for (int i = 0; i < 60 * 300 && Text("antmetre").EndsWith(" cm"); i++)
            Frame(true);
        Assert.Equal("1.0 m", Text("antmetre"));
    }

    [Fact]
    public void EnemiesAndPickupsComeDownTheLanes()
    {
        Play();
        List<GameObject> seen = new List<GameObject>();
        int lifeFrame = 0;
        for (int frame = 1; frame <= 60 * 60; frame++)
        {
            Frame(true);
            // Only objects new in this frame are checked, at the spot where they appear.
            foreach (GameObject o in Track().Except(seen).ToList())
            {
                seen.Add(o);
                Assert.Contains(At(o).x, new[] { -200f, 200f });
                if (o.tag == "Enemy")
                    Assert.Equal(1152, At(o).y);
                else if (lifeFrame == 0)
                    lifeFrame = frame;
            }
        }
        List<float> lanes = seen.Where(o => o.tag == "Enemy").Select(o => At(o).x).ToList();
        // Never more than repeatLimit, 2, in a row in one lane
        for (int i = 2; i < lanes.Count; i++)
            Assert.NotEqual(1, lanes.Skip(i - 2).Take(3).Distinct().Count());
        // The first pickup must appear between 15 and 17 s of play, lifeSpawnSec being 15.
        Assert.InRange(lifeFrame, 60 * 15, 60 * 17);
        // The first have gone down and out
        Assert.DoesNotContain(seen[0], Engine.objects);
        Assert.All(seen.Intersect(Engine.objects), o => Assert.True(At(o).y >= -1152));
    }

    [Fact]
    public void MoveTakesTheAntToTheOtherLane()
    {
        Play();
        Program.Command("move");
        Program.Command("wait 0.3");
        // The move command's frame plus the 18 frames of 0.3 s make 19 frames, enough for a
        // HorizontalMoveTime of 0.3 s.
        Assert.Equal(new Vector2(200, -800), At(Find("Player")));
        Program.Command("move");
        Program.Command("wait 0.3");
        Assert.Equal(new Vector2(-200, -800), At(Find("Player")));
    }

    [Fact]
    public void HitsCostLivesAndTheThirdEndsTheRun()
    {
        Play();
        // Without dodging, plays until the first hit costs a life.
        for (int i = 0; i < 60 * 60 && Lives() == 3; i++)
            Frame(false);
        Assert.Equal(2, Lives());
        bool red = false;
        // Engine.Frame runs as the loop step, so 30 frames, half a second as redTime, are checked
        // for the red flash.
        for (int i = 0; i < 30; i++, Engine.Frame())
            red |= Find("Part 0").GetComponent<SpriteRenderer>().color.Equals(Color.red);
        Assert.True(red);
        string distance = GameOver();
        Assert.Equal("Game over\n\n" + distance, Text("LastScoreText"));
        Assert.EndsWith(" cm", distance);
        Assert.Equal(0, Lives());
        Assert.False(Find("GamePanel").activeSelf);
        Assert.True(Find("MenuPanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void PickupGivesALifeBack()
    {
        Play();
        for (int i = 0; i < 60 * 60 && Lives() == 3; i++)
            Frame(false);
        int lives = Lives();
        GameObject pickup = null;
        for (int i = 0; i < 60 * 60 && Lives() == lives; i++)
        {
            Frame(true);
            pickup = pickup ?? Track().FirstOrDefault(o => o.tag == "Life");
        }
        Assert.Equal(lives + 1, Lives());
        Assert.DoesNotContain(pickup, Engine.objects);
    }

    [Fact]
    public void HighScoresKeepTheTopTenInOrderWithTheNames()
    {
        Play();
        // The first run plays with no name set and is expected under "Antie".
        List<(string, string)> runs = new List<(string, string)> { ("Antie", GameOver()) };
        Program.Command("leaderboard");
        Program.Command("back");
        Program.Command("restart");
        Program.Command("tap");
        runs.Add(("Bob", GameOver()));
        // The name is given only after the second run ends, yet that run is expected under Bob.
        Program.Command("name Bob");
        Program.Command("restart");
        Program.Command("tap");
        runs.Add(("Bob", GameOver()));
        // A blank name must leave Bob in place, since the third run is expected under Bob.
        Program.Command("name");
        Program.Command("leaderboard");
        Program.Command("back");
        Program.Command("leaderboard");
        List<(string, string)> board = Text("Names").Split('\n').Zip(Text("Scores").Split('\n')).ToList();
        Assert.Equal(runs.OrderBy(r => r), board.Take(3).OrderBy(r => r));
        // The filled rows must be in falling order of the number before the unit.
        Assert.Equal(board.Take(3).OrderByDescending(r => float.Parse(r.Item2.Split(' ')[0])), board.Take(3));
        Assert.All(board.Skip(3), r => Assert.Equal(("-", "-"), r));
    }

    [Fact]
    public void RestartAndMenuSaveTheScoreFirst()
    {
        Play();
        string first = GameOver();
        Program.Command("restart");
        Assert.True(Find("Tap").activeSelf);
        Assert.Equal(3, Lives());
        // Restart must have saved the first run's distance as the top score before the new run.
        Assert.Equal(first, PlayerPrefs.GetString("scoreString0", "-"));
        Program.Command("tap");
        GameOver();
        Program.Command("menu");
        Assert.NotNull(Find("Canvas").GetComponent<MainmenuScript>());
        Assert.Equal("Antie", PlayerPrefs.GetString("scoreName1", "-"));
        // Going to the menu must also have written the keys to the file.
        Assert.Contains("scoreName1\tAntie", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt")));
    }
}
