/*
 * Switches the main menu between its menu panel and a leaderboard, and starts play by loading
 * scene 1. The leaderboard reads the ten PlayerPrefs slots that MainScript fills. The panels are
 * found by child position: 0 is the menu and 1 is the leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainmenuScript : MonoBehaviour
{
    private GameObject menupanel;
    private GameObject leaderboardpanel;
    // Start is called before the first frame update
    void Start()
    {
        menupanel = transform.GetChild(0).gameObject;
        leaderboardpanel = transform.GetChild(1).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void playgame()
    {
        SceneManager.LoadScene(1);
    }

    public void OpenLeaderBoard()
    {
        leaderboardpanel.SetActive(true);
        menupanel.SetActive(false);
        string names = string.Empty;
        string scores = string.Empty;
        for (int i = 0; i < 10; i++)
        {
            names += PlayerPrefs.GetString("scoreName" + i, "-");
            if(i<9)
                names += "\n";
            scores += PlayerPrefs.GetString("scoreString" + i, "-");
            if(i<9)
                scores += "\n";
        }
        // Children 2 and 3 of the leaderboard must hold Text components, for names and scores.
        leaderboardpanel.transform.GetChild(2).GetComponent<Text>().text = names;
        leaderboardpanel.transform.GetChild(3).GetComponent<Text>().text = scores;
    }

    public void Goback()
    {
        leaderboardpanel.SetActive(false);
        menupanel.SetActive(true);
    }
}
