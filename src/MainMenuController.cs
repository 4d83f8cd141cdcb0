using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public GameObject mainMenuPanel, newGamePanel;

    public InputField inputSeed, inputDif;

    // Start is called before the first frame update
    void Start()
    {
        MainMenu();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void MainMenu()
    {
        if (mainMenuPanel != null)
        {
            mainMenuPanel.SetActive(true);
            newGamePanel.SetActive(false);
        }
    }

    /// <summary>
    /// Load 0 makes MapGenerator build fresh terrain instead of removing saved mined cells.
    /// </summary>
    public void NewGame()
    {
        PlayerPrefs.SetInt("Load", 0);
        // GameController.Start reads TimeAttack to choose the timer and the save slot.
        PlayerPrefs.SetInt("TimeAttack", 0);
        // A new run must mine DarkMatter again to win.
        PlayerPrefs.SetInt("Win", 0);

        // The seed is stored now; empty text makes MapGenerator choose a random seed.
        SetSeed();
        SetDifficulty();
        mainMenuPanel.SetActive(false);
        newGamePanel.SetActive(true);
    }

    public void NewTimeAttack()
    {
        PlayerPrefs.SetInt("Load", 0);
        PlayerPrefs.SetInt("TimeAttack", 1);
        PlayerPrefs.SetInt("Win", 0);

        StartGame();
    }

    public void LoadGame(int TimeAttack)
    {
        PlayerPrefs.SetInt("TimeAttack", TimeAttack);
        string stringDif = SaveFile.LoadGame("difficulty");
        // With no saved difficulty, difficulty falls back to 0; otherwise the saved one is used.
        if(stringDif == string.Empty)
        {
            SteamController.instance.difficulty = 0;
        }
        else
        {
            SteamController.instance.difficulty = float.Parse(stringDif);
        }
        // Load must be set before the scene loads, because chunk generation reads it.
        PlayerPrefs.SetInt("Load", 1);

        SceneManager.LoadScene(1);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void SetSeed()
    {
        PlayerPrefs.SetString("Seed", inputSeed.text);
    }

    /// <summary>
    /// Empty text gives difficulty 0; MineralDB adds it to the abundancy of mineral 17.
    /// </summary>
    public void SetDifficulty()
    {
        float dif = 0;
        if (inputDif.text != string.Empty)
        {
            dif = float.Parse(inputDif.text);
        }
        SteamController.instance.difficulty = dif;
    }

    public void StartGame()
    {
        SceneManager.LoadScene(1);
    }
}
