using UnityEngine;
using System.IO;

/// <summary>
/// The saves: files under Application.persistentDataPath.
/// </summary>
public class UserData
{
    public static void SaveAll()
    {
        DB.Save();
        Inventory.Save();
        LevelManager.Save();
        ItemCollection.Save();
    }

    public static string FilePath(string file)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        return Path.Combine(Application.persistentDataPath, file);
    }

    /// <summary>
    /// The lines of a save; none when it was never written.
    /// </summary>
    public static string[] Read(string file)
    {
        string path = FilePath(file);
        return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
    }
}
