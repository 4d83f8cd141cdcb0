using UnityEngine;

/// <summary>
/// Singleton that survives scene loads: it carries the chosen difficulty from the menu into the
/// game, and the achievements component on its object.
/// </summary>
public class SteamController : MonoBehaviour
{
    public static SteamController instance;

    public float difficulty;
    public SteamAchievements achievements;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
        achievements = GetComponent<SteamAchievements>();
    }
}
