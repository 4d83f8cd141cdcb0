/*
 * Holds game-wide state through the static instance, which Awake keeps for the first copy and
 * destroys later ones. Start picks the normal or time-attack save, reads the anti-aliasing level
 * from it and starts the timer; Update drives Time.timeScale from isPaused and shows the elapsed
 * time. Game over and the two win paths sell the inventory or record the time, write the results
 * through SaveFile and load a result scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public static GameController instance;

    public MapGenerator mapGenerator;

    public bool isPaused;

    public MineralDrillIndicator mineralIndicator;
    
    public int aaLevel;
    public Text btnAA;
    public Text txtTimer;
    public bool timeAttack = false;
    public float timeOffset, savedTime;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != null)
            Destroy(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("TimeAttack") == 0)
        {
            txtTimer.gameObject.SetActive(false);
        }
        else
        {
            txtTimer.gameObject.SetActive(true);
            timeAttack = true;
            timeOffset = Time.time;
        }
        
        string data = string.Empty;

        if (timeAttack)
        {
            data = SaveFile.LoadGame("playerSaveTime");
        }
        else
        {
            data = SaveFile.LoadGame("playerSave");
        }

        // The save's fourth line (index 3) holds the anti-aliasing level; a save with three lines
        // or fewer keeps the default.
        if (data != string.Empty && data.Split('\n').Length > 3)
        {
            string aastring = data.Split('\n')[3];

            if (aastring != string.Empty)
            {
                aaLevel = int.Parse(aastring);
                QualitySettings.antiAliasing = aaLevel;
                btnAA.text = "Anti Aliasing: " + aaLevel + "x";
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Time.timeScale is rewritten every frame, so Pause and UnPause only set the flag, and any
        // other change to the time scale is undone on the next frame.
        if (isPaused)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }

        if (timeAttack)
        {
            // Time.time stops with the time scale, so the timer halts while paused; e.g. offset 5,
            // saved 100 and Time.time 50 show 145.
            txtTimer.text = Mathf.RoundToInt(Time.time - timeOffset + savedTime).ToString();
        }
    }

    public void ChangeAALevel()
    {
        // Steps through 0, 2, 4, 8 and back to 0; any other value also resets to 0.
        if (aaLevel == 0)
        {
            aaLevel = 2;
        }
        else if (aaLevel == 2)
        {
            aaLevel = 4;
        }
        else if (aaLevel == 4)
        {
            aaLevel = 8;
        }
        else if (aaLevel == 8)
        {
            aaLevel = 0;
        }
        else
        {
            aaLevel = 0;
        }

        QualitySettings.antiAliasing = aaLevel;

        btnAA.text = "Anti Aliasing: " + aaLevel + "x";
    }

    public void GameOver()
    {
        PlayerController player = PlayerController.instance;
        player.inventory.sellAll();
        PlayerPrefs.SetInt("Win", 0);

        // The score is cash times days over 100, rounded, after everything is sold; e.g. 2500 cash
        // over 3 days gives 75.
        int totalScore = Mathf.RoundToInt((player.inventory.cash * player.daysSurvive) / 100f); 
        string stats = "Your stats:\nCash: " + player.inventory.cash + "$\nDays: " + player.daysSurvive + " days\n\nTotal score: " + totalScore;
        SaveFile.SaveGame("stats", stats);

        SceneManager.LoadScene(2);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void WinGame()
    {
        // Mineral writes 2911 when DarkMatter is mined; without it the player only gets a message.
        if (PlayerPrefs.GetInt("Win") == 2911)
        {
            PlayerController player = PlayerController.instance;
            player.inventory.sellAll();
            // Spent: WinLoseMenu still reads 1 as a win, but no later game can win on it.
            PlayerPrefs.SetInt("Win", 1);

            int totalScore = Mathf.RoundToInt((player.inventory.cash * player.daysSurvive) / 100f);
            string stats = "Your stats:\nCash: " + player.inventory.cash + "$\nDays: " + player.daysSurvive + " days\n\nTotal score: " + totalScore;
            SaveFile.SaveGame("stats", stats);
            SceneManager.LoadScene(2);
        }
        else
        {
            GameObject.Find("txtAction").GetComponent<Text>().text = "You can't return to earth without DarkMatter!";
        }
    }

    public void Pause()
    {
        isPaused = true;
    }

    public void UnPause()
    {
        isPaused = false;
    }

    /// <summary>
    /// Mineral calls this right after DarkMatter is mined in time attack; the Win flag is cleared
    /// and scene 3 shows the saved time.
    /// </summary>
    public void WinTimeAttack()
    {
        if(PlayerPrefs.GetInt("Win") == 2911)
        {
            float time = Time.time - timeOffset + savedTime;
            SaveFile.SaveGame("time", time.ToString());
            PlayerPrefs.SetInt("Win", 0);
            SceneManager.LoadScene(3);
        }
    }
}
