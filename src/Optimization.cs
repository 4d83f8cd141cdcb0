using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that keeps the depth chunks and switches off the minerals of those far from the
/// player, and back on when the player comes near.
/// </summary>
public class Optimization : MonoBehaviour
{
    public static Optimization instance;

    public float distance = 20f;

    private List<GameObject> depths = new List<GameObject>();
    private List<bool> shown = new List<bool>();

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != null)
            Destroy(gameObject);
    }

    public void addDepth(GameObject depth)
    {
        depths.Add(depth);
        shown.Add(true);
    }

    void Update()
    {
        if (PlayerController.instance == null)
        {
            return;
        }

        float y = PlayerController.instance.transform.position.y;
        for (int i = 0; i < depths.Count; i++)
        {
            if (depths[i] == null)
            {
                continue;
            }
            bool near = Mathf.Abs(depths[i].transform.position.y - y) < distance;
            if (near != shown[i])
            {
                shown[i] = near;
                for (int c = 0; c < depths[i].transform.childCount; c++)
                {
                    Mineral mineral = depths[i].transform.GetChild(c).GetComponent<Mineral>();
                    if (mineral != null)
                    {
                        mineral.DisableEnableMineral(near);
                    }
                }
            }
        }
    }
}
