using System.IO;
using UnityEngine;

/// <summary>
/// Each save is a text file of the given name under Application.persistentDataPath.
/// </summary>
public static class SaveFile
{
    public static void SaveGame(string name, string text)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, name), text);
    }

    /// <summary>
    /// Returns string.Empty when there is no such save.
    /// </summary>
    public static string LoadGame(string name)
    {
        string path = Path.Combine(Application.persistentDataPath, name);
        if (File.Exists(path))
        {
            return File.ReadAllText(path);
        }
        return string.Empty;
    }
}
