/*
 * A text console toggled with F11 whose line runs on Enter: spawn <name> places a mineral cell at
 * the marked spot, mark stores the player's position, and drill <number> sets the drill power.
 */
using UnityEngine;

public class DevConsole : MonoBehaviour
{
    public bool showConsole;
    public string comand;

    Vector3 markedPos;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Enter runs the stored text even while the console is hidden; an empty line splits to
            // one empty word and matches nothing, and the text is cleared after any command.
            string[] words = comand.Split(' ');
            Debug.Log(words[0]);

            if(words[0] == "spawn")
            {
                if(words.Length > 1)
                {
                    Spawn(words[1]);
                }
            }
            else if(words[0] == "mark")
            {
                markedPos = PlayerController.instance.gameObject.transform.position;
            }
            else if(words[0] == "drill" && words.Length > 1 && float.TryParse(words[1], out float power))
            {
                PlayerController.instance.drill.drillPower = power;
            }

            comand = string.Empty;
        }

        if (Input.GetKeyDown(KeyCode.F11))
        {
            showConsole = !showConsole;
        }
    }

    /// <summary>
    /// Unknown names do nothing; before any mark the cell appears at the origin.
    /// </summary>
    void Spawn(string mineral)
    {
        MineralInfo info = MineralDB.instance.getMineralInfoByName(mineral);

        if(info != null)
        {
            GameObject prefab = Resources.Load("Procedural/Prefabs/Mineral") as GameObject;
            prefab = Instantiate(prefab, markedPos, Quaternion.identity) as GameObject;
            prefab.GetComponent<MeshRenderer>().material = info.getMaterial();
        }
    }

    void OnGUI()
    {
        if (showConsole)
        {
            GUILayout.BeginHorizontal(GUILayout.Width(1000));
            comand = GUILayout.TextField(comand);
            GUILayout.EndHorizontal();
        }
    }
}
