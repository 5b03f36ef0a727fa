/*
 * Runs one round of a two-lane endless runner. Start finds the panels, background, player and life
 * icons among the object's children by name or tag, then pauses time until TapToStart. Each frame,
 * Update scrolls the background, adds to the distance score, raises the level on a timer and
 * spawns an obstacle whenever the score has grown by the spawn gap. totalSpeed is the shared rate
 * that the background, score, player animation and PuddleScript objects read. Collisions call
 * loseLife and earnLife; after game over, restart, mainmenu and OpenLeaderBoard each store the
 * score in the PlayerPrefs top ten, but only the first of them does.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainScript : MonoBehaviour
{
    // Game Settings
    [Range(0, 50)] public float speed;
    /// <summary>
    /// Fraction of the base speed added per level: totalSpeed = speed * (1 + level * acceleration),
    /// so speed 10 and acceleration 0.1 give 13 at level 3.
    /// </summary>
    [Range(0, .5f)] public float acceleration;
    /// <summary>
    /// Whole seconds between level-ups; Update levels up when the whole part of gameTime is a
    /// multiple of this.
    /// </summary>
    [Range(0, 20)] public int levelUpSec;
    [Range(5, 50)] public int lifeSpawnSec;
    /// <summary>
    /// Spawn gap in doubled antmetre units. Start adds 5, and each even level below 10 takes 1 off,
    /// so it shrinks by 5 in total.
    /// </summary>
    public int puddleDistance;
    /// <summary>
    /// Most obstacles allowed in a row in one lane before SpawnPuddle forces the other lane.
    /// </summary>
    [Range(1, 5)] public int repeatLimit;
    /// <summary>
    /// Seconds the ant flashes after losing a life.
    /// </summary>
    [Range(0, 1)] public float redTime;
    /// <summary>
    /// Scales how fast the flash toggles between red and white.
    /// </summary>
    [Range(1, 5)] public int redSpeedMultipler;
    /// <summary>
    /// Current scroll rate, read each frame by PuddleScript; recalculated only in Start and
    /// LevelUp.
    /// </summary>
    [HideInInspector]
    public float totalSpeed;
    // Enemies Prefabs
    public GameObject puddle;
    public GameObject rock;
    public GameObject lifeObj;
    // Objects
    private GameObject bg;
    private GameObject gamepanel;
    private GameObject menupanel;
    private GameObject leaderboardpanel;
    private GameObject tappanel;
    private GameObject player;
    // Texts
    private Text antmetre;
    private Text lsText;
    private InputField nickField;
    // Recttransform of background
    private RectTransform rt;
    // Background positions
    private Vector2 bgStartPos, bgEndPos;
    // Antmetre
    private float antmetreValue;
    // Time for leveling up
    private float gameTime;
    /// <summary>
    /// antmetreValue * 2 at the last spawn, used to measure the gap to the next one.
    /// </summary>
    private float lastpuddlevalue;
    /// <summary>
    /// gameTime at which the hit flash ends.
    /// </summary>
    private float cooldown;
    /// <summary>
    /// gameTime after which the next spawn also places a life pickup.
    /// </summary>
    private float lifecooldown;
    private int level;
    // Repeating limits
    private int lPCount, rPCount;
    /// <summary>
    /// islevelupped stops a level-up from repeating on every frame of the same whole second; saved
    /// stops a run's score being stored twice.
    /// </summary>
    private bool islevelupped, spawnLife, saved;
    // Lifes
    private GameObject[] lifes = new GameObject[3];
    /// <summary>
    /// Index of the highest life icon still shown: 2 means full health, and below 0 means game
    /// over.
    /// </summary>
    private int life = 2;
    // Nick
    private string playerName;
    // Start is called before the first frame update
    void Start()
    {
        // The saved nickname prefills the field.
        playerName = PlayerPrefs.GetString("nickname", string.Empty);
        puddleDistance += 5;
        // Time.deltaTime is zero while paused, so scrolling, scoring and timers stand still until
        // TapToStart sets the scale back to 1.
        Time.timeScale = 0f;
        lifecooldown = gameTime + lifeSpawnSec;
        // Only direct children, and the grandchildren under GamePanel and MenuPanel, are searched,
        // so the hierarchy must keep these names and tags.
        foreach (Transform child in transform)
        {
            if (child.name == "GamePanel")
            {
                gamepanel = child.gameObject;
                foreach (Transform child1 in child.transform)
                {
                    if (child1.name == "Tap")
                        tappanel = child1.gameObject;
                    if (child1.tag == "Background")
                    {
                        bg = child1.gameObject;
                        rt = bg.GetComponent<RectTransform>();
                        bgStartPos = rt.anchoredPosition;
                        // Mirror of the start position; moveBackground wraps back to the start
                        // once the y reaches this.
                        bgEndPos = -bgStartPos;
                    }
                    if (child1.tag == "Player")
                        player = child1.gameObject;
                    if (child1.name == "antmetre")
                        antmetre = child1.GetComponent<Text>();
                    if (child1.tag == "Life")
                    {
                        if (child1.name == "Life 0")
                            lifes[0] = child1.gameObject;
                        if (child1.name == "Life 1")
                            lifes[1] = child1.gameObject;
                        if (child1.name == "Life 2")
                            lifes[2] = child1.gameObject;
                    }
                }
            }
            else if (child.name == "MenuPanel")
            {
                menupanel = child.gameObject;
                foreach (Transform child1 in child.transform)
                {
                    if (child1.name == "LastScoreText")
                        lsText = child1.GetComponent<Text>();
                    if (child1.name == "NicknameField")
                        nickField = child1.GetComponent<InputField>();
                }
            }
            else if(child.name == "LeaderBoardPanel")
                leaderboardpanel = child.gameObject;
        }
        nickField.text = playerName;
        // level is 0 here, so totalSpeed starts equal to speed.
        totalSpeed = speed + level * acceleration * speed;
    }

    // Update is called once per frame
    void Update()
    {
        moveBackground();
        gameTime += Time.deltaTime;
        // The score grows by half the scroll rate per second; the spawn check below doubles it
        // back.
        antmetreValue +=  totalSpeed * Time.deltaTime / 2;
        antmetre.text = score(antmetreValue);
        player.GetComponent<Animator>().speed = totalSpeed / 4;
        //Level Up List
        if ((int)gameTime % levelUpSec == 0 && !islevelupped && gameTime >= 1)
        {
            LevelUp();
            islevelupped = true;
        }
        else if ((int)gameTime % levelUpSec != 0 && islevelupped)
            islevelupped = false;
        // This only sets a flag; the life appears with the next obstacle spawn.
        if(lifecooldown < gameTime)
            spawnLife = true;
        // Spawn Q
        if (antmetreValue * 2 - lastpuddlevalue > puddleDistance)
        {
            SpawnPuddle();
            lastpuddlevalue = antmetreValue * 2;
        }
        if (cooldown > gameTime)
        {
            // Remaining flash time times 10 times the multiplier, truncated, flips parity at each
            // step; with multiplier 1 the colour swaps every 0.1 s.
            if ((int)((cooldown - gameTime) * 10 * redSpeedMultipler) % 2 == 0)
                antColor(Color.red);
            else
                antColor(Color.white);
        }else
            antColor(Color.white);
    }
    void LevelUp()
    {
        
        if (level < 10 && level % 2 == 0)
            puddleDistance--;
        level++;
        // Acceleration
        totalSpeed = speed + level * acceleration * speed;
    }

    void moveBackground()
    {
        // Moves 100 canvas units per second for each unit of totalSpeed, the same rate
        // PuddleScript uses, so spawned objects stay fixed against the background.
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - totalSpeed * Time.deltaTime*100);
        if (rt.anchoredPosition.y <= bgEndPos.y)
        {
            rt.anchoredPosition = bgStartPos;
        }
    }
    // Spawn Puddle
    void SpawnPuddle()
    {
        // The lanes at x -200 and 200 match leftPos and rightPos in MovementScript.
        float RandomWidthPos = Random.Range(0, 2) != 1 ? -200f : 200f;
        //Repeating protection
        if (RandomWidthPos > 0)
        {
            rPCount++;
            lPCount = 0;
        }else
        {
            lPCount++;
            rPCount = 0;
        }
        // Example with repeatLimit 2: a third right in a row makes rPCount 3, so this spawn goes
        // left and lPCount starts at 1.
        if (rPCount > repeatLimit)
        {
            RandomWidthPos = -200;
            lPCount++;
            rPCount = 0;
        }
        if (lPCount > repeatLimit)
        {
            RandomWidthPos = 200;
            rPCount++;
            lPCount = 0;
        }
        // Create Random Enemy
        int enemyType = Random.Range(0, 2);
        GameObject enemy = Instantiate(Enemy(enemyType));
        enemy.GetComponent<RectTransform>().SetParent(gamepanel.transform);
        // Index childCount is past the end, so the object goes last and draws above its siblings.
        enemy.GetComponent<RectTransform>().SetSiblingIndex(gamepanel.transform.childCount);
        enemy.GetComponent<RectTransform>().anchoredPosition = new Vector2(RandomWidthPos, 1152);
        if(spawnLife)
        {
            GameObject life = Instantiate(lifeObj);
            life.GetComponent<RectTransform>().SetParent(gamepanel.transform);
            life.GetComponent<RectTransform>().SetSiblingIndex(gamepanel.transform.childCount);
            // Placed puddleDistance * 50 units above the obstacle, in the same lane.
            life.GetComponent<RectTransform>().anchoredPosition = new Vector2(RandomWidthPos, 1152 + puddleDistance * 50);
            spawnLife = false;
            // The life timer restarts from the moment of this spawn.
            lifecooldown = gameTime + lifeSpawnSec;
        }
    }
    /// <summary>
    /// Maps 0 to the puddle prefab and 1 to the rock prefab.
    /// </summary>
    GameObject Enemy(int type)
    {
        switch (type)
        {
            case 0:
                return puddle;
            case 1:
                return rock;
            default:
                return puddle;
        }
    }

    /// <summary>
    /// Hides the top icon before decrementing, then starts the red flash. Once life drops below 0
    /// the run ends: the last score is shown on the menu panel and time stops.
    /// </summary>
    public void loseLife()
    {
        lifes[life].SetActive(false);
        life--;
        cooldown = gameTime + redTime;
        if (life < 0)
        {
            lsText.text = "Game over\n\n" + score(antmetreValue);
            gamepanel.SetActive(false);
            menupanel.SetActive(true);
            Time.timeScale = 0f;
        }
    }
    /// <summary>
    /// Caps life at 2; at full health this only shows the third icon again.
    /// </summary>
    public void earnLife()
    {
        if (life < 2)
            life++;
        lifes[life].SetActive(true);
    }
    /// <summary>
    /// Tints the ant's sprite parts, found by fixed child indices under the player's first child,
    /// so reordering that hierarchy breaks this. Update calls it every frame.
    /// </summary>
    void antColor(Color c)
    {
        Transform body = player.transform.GetChild(0);
        Transform bodyold = body.transform.GetChild(0);
        Transform belly = body.transform.GetChild(1);
        Transform head = body.transform.GetChild(2);
        Transform hornleft = body.transform.GetChild(3);
        Transform hornleftold = hornleft.transform.GetChild(1);
        Transform hornright = body.transform.GetChild(4);
        Transform hornrightold = hornright.transform.GetChild(1);
        Transform legdownleft = body.transform.GetChild(7);
        Transform legdownleftold = legdownleft.transform.GetChild(1);
        Transform legtopleft = body.transform.GetChild(5);
        Transform legtopleftold = legtopleft.transform.GetChild(1);
        Transform legtopright = body.transform.GetChild(6);
        Transform legtoprightold = legtopright.transform.GetChild(1);
        Transform legdownright = body.transform.GetChild(8);
        Transform legdownrightold = legdownright.transform.GetChild(1);
        bodyold.GetComponent<SpriteRenderer>().color = c;
        belly.GetComponent<SpriteRenderer>().color = c;
        head.GetComponent<SpriteRenderer>().color = c;
        hornleft.GetComponent<SpriteRenderer>().color = c;
        hornleftold.GetComponent<SpriteRenderer>().color = c;
        hornright.GetComponent<SpriteRenderer>().color = c;
        hornrightold.GetComponent<SpriteRenderer>().color = c;
        legdownleft.GetComponent<SpriteRenderer>().color = c;
        legdownleftold.GetComponent<SpriteRenderer>().color = c;
        legtopleft.GetComponent<SpriteRenderer>().color = c;
        legtopleftold.GetComponent<SpriteRenderer>().color = c;
        legtopright.GetComponent<SpriteRenderer>().color = c;
        legtoprightold.GetComponent<SpriteRenderer>().color = c;
        legdownright.GetComponent<SpriteRenderer>().color = c;
        legdownrightold.GetComponent<SpriteRenderer>().color = c;
    }
    /// <summary>
    /// Saves the score first. Time.timeScale is static and keeps its value across the scene load,
    /// so it is set back to 1 here.
    /// </summary>
    public void restart()
    {
        AddToHighscores();
        SceneManager.LoadScene(1);
        Time.timeScale = 1f;
    }
    public void mainmenu()
    {
        AddToHighscores();
        SceneManager.LoadScene(0);
        Time.timeScale = 1f;
    }
    public void TapToStart()
    {
        Time.timeScale = 1f;
        tappanel.SetActive(false);
    }
    /// <summary>
    /// Example: 1234.5 gives 1.2 m, with the digit after the point taken from the hundreds; 567.8
    /// gives 56.7 cm.
    /// </summary>
    string score(float value)
    {
        string score = string.Empty;
        if (value > 1000)
            score = ((int)(value / 1000)).ToString() + "." + ((int)((value / 100) % 10)).ToString() + " m";
        else
        score = ((int)(value / 10)).ToString() + "." + ((int)((value) % 10)).ToString() + " cm";
        if (life < 0)
            score = ((int)(value / 10)).ToString() + "." + ((int)((value) % 10)).ToString() + " cm";
        return score;
    }
    /// <summary>
    /// Stores the name that AddToHighscores saves.
    /// </summary>
    public void GetName(string n)
    {
        playerName = n;
    }
    /// <summary>
    /// An empty name falls back to the stored nickname, or Antie if there is none; a typed name
    /// becomes the stored nickname.
    /// </summary>
    public void AddToHighscores()
    {
        if (!saved)
        {
            //name
            if (playerName == string.Empty)
                playerName = PlayerPrefs.GetString("nickname", "Antie");
            else
                PlayerPrefs.SetString("nickname", playerName);

            setHighScore(playerName, score(antmetreValue), antmetreValue, 0);

            PlayerPrefs.Save();
            saved = true;
        }

    }
    /// <summary>
    /// Inserts into slots 0 to 9, ordered highest first. It skips slots holding a higher score,
    /// then recursively pushes the current occupant down one slot before writing. Example with
    /// stored scores 50, 30, 10: a new 40 passes 50; then 30 is reinserted from slot 2, which
    /// pushes 10 to slot 3; then 40 is written at slot 1. The old slot 9 entry drops off, and an
    /// equal score goes above the existing one.
    /// </summary>
    void setHighScore(string n, string s, float value, int i)
    {
        while (i < 10)
        {
            if (PlayerPrefs.GetFloat("score" + i, 0) > value)
                i++;
            else
            {
                if (i < 9)
                    setHighScore(PlayerPrefs.GetString("scoreName" + i, "-"), PlayerPrefs.GetString("scoreString" + i, "-"), PlayerPrefs.GetFloat("score" + i, 0), i + 1);

                PlayerPrefs.SetString("scoreName" + i, n);
                PlayerPrefs.SetString("scoreString" + i, s);
                PlayerPrefs.SetFloat("score" + i, value);
                break;
            }
        }

    }
    /// <summary>
    /// Saves first so this run appears. Children 2 and 3 of the panel must be Text components, for
    /// names and scores; each lists ten slots, with - for empty ones.
    /// </summary>
    public void OpenLeaderBoard()
    {
        AddToHighscores();
        leaderboardpanel.SetActive(true);
        menupanel.SetActive(false);
        string names = string.Empty;
        string scores = string.Empty;
        for (int i = 0; i < 10; i++)
        {
            names += PlayerPrefs.GetString("scoreName" + i, "-");
            if (i < 9)
                names += "\n";
            scores += PlayerPrefs.GetString("scoreString" + i, "-");
            if (i < 9)
                scores += "\n";
        }
        leaderboardpanel.transform.GetChild(2).GetComponent<Text>().text = names;
        leaderboardpanel.transform.GetChild(3).GetComponent<Text>().text = scores;
    }

    public void Goback()
    {
        leaderboardpanel.SetActive(false);
        menupanel.SetActive(true);
    }
}
