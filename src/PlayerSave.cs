using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

public class PlayerSave : MonoBehaviour 
{

    public static PlayerSave instance;
    [HideInInspector]
    public string mined;
    [HideInInspector]
    public List<Vector2> minedList = new List<Vector2>();

    public string fileName = "playerSave";

    public Text txtAction;

    void Awake()
    {
        if(PlayerPrefs.GetInt("TimeAttack")== 1)
        {
            fileName = "playerSaveTime";
        }else
        {
            fileName = "playerSave";
        }

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }

        if (PlayerPrefs.GetInt("Load") == 1)
        {
            string[] saveData = SaveFile.LoadGame(fileName).Split('\n');
            mined = saveData[0];
            minedList = getMinedPositions();
        }
        else
        {
            mined = string.Empty;
        }
    }

    public void loadGameCallBack()
    {
        string saveData = SaveFile.LoadGame(fileName);
        // Time is read only from saves with a fifth line, and an empty fifth line leaves savedTime
        // unchanged.
        if (saveData.Split('\n').Length > 4)
        {
            string timeCount = saveData.Split('\n')[4];
            if(timeCount != string.Empty)
            {
                GameController.instance.savedTime = int.Parse(timeCount);
            }
        }
        mined = saveData.Split('\n')[0];
        minedList = getMinedPositions();


        // An empty save splits into a single empty line, which leaves mined empty and skips the
        // player load.
        if (saveData != string.Empty)
        {
            PlayerController.instance.LoadGame(saveData.Split('\n')[1]);
        }
    }

    /// <summary>
    /// Appends to the string form only: (3,4) then (5,-2) gives "3,4;5,-2". minedList is rebuilt
    /// from this string on load.
    /// </summary>
    public void AddMined(int x, int y)
    {
        if (mined == string.Empty)
        {
            mined = x + "," + y;
        }else
        {
            mined += ";" + x + "," + y;
        }        
    }

    public List<Vector2> getMinedPositions()
    {
        List<Vector2> tmp = new List<Vector2>();
        if(mined != string.Empty)
        {
            string[] pairs = mined.Split(';');
            for (int i = 0; i < pairs.Length; i++)
            {
                string[] coords = pairs[i].Split(',');

                // int.Parse throws on any pair that isn't two integers.
                tmp.Add(new Vector2(int.Parse(coords[0]), int.Parse(coords[1])));
            }
        }

        return tmp;
    }

    public bool isMined(Vector2 m)
    {
        if (minedList != null)
        {
            if (minedList.Count > 0)
            {
                for (int i = 0; i < minedList.Count; i++)
                {
                    // Uses exact Vector2 equality in a linear scan, and gives false for a null or
                    // empty list.
                    if (minedList[i].Equals(m))
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }

            return false;
        }

        return false;
    }

    public void removeMined(Vector2 m)
    {
        // Changes only minedList; the saved mined string keeps the entry.
        minedList.Remove(m);
    }

    public void SaveGame()
    {
        PlayerController p = PlayerController.instance;
        // Lines are appended in the order the loaders index them, so reordering breaks loading.
        // The last line is Time.time minus timeOffset plus savedTime, rounded: 500 − 100 + 60
        // gives 460.
        string content = string.Empty;

        //MINED
        content += mined;

        //PLAYER INVENTORY
        content += '\n' + p.getSaveText();

        //VOLUME
        MusicPlayer mp = GameController.instance.GetComponent<MusicPlayer>();
        // Invariant culture keeps the decimal point as '.', so it cannot clash with the ',' that
        // separates the two volumes.
        content += '\n' + (mp.masterVolume.ToString(CultureInfo.InvariantCulture) + ',' + mp.effectsVolume.ToString(CultureInfo.InvariantCulture));

        //ANTI ALIASING
        content += '\n' + GameController.instance.aaLevel.ToString();

        //TIME
        content += '\n' + Mathf.RoundToInt(Time.time - GameController.instance.timeOffset + GameController.instance.savedTime).ToString();

        txtAction.text = "All collected minerals were sold and your game was saved!";


        // The file name is chosen here from GameController.timeAttack, not from the fileName
        // field.
        if (GameController.instance.timeAttack)
        {
            SaveFile.SaveGame("playerSaveTime", content);
        }
        else
        {
            SaveFile.SaveGame("playerSave", content);
        }

        SaveFile.SaveGame("difficulty", SteamController.instance.difficulty.ToString());
    }
}
