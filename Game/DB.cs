using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The save's general values (DB.txt), and the reader of the data tables in Resources/Data.
/// </summary>
public class DB
{
    public static int PlayTime;

    public static void Open()
    {
        string[] lines = UserData.Read("DB.txt");
        PlayTime = lines.Length > 0 ? int.Parse(lines[0]) : 0;
    }

    public static void Save()
    {
        File.WriteAllText(UserData.FilePath("DB.txt"), PlayTime.ToString());
    }

    /// <summary>
    /// The rows of a comma-separated table, its first (header) line left out.
    /// </summary>
    public static List<string[]> Table(string name)
    {
        List<string[]> rows = new List<string[]>();
        TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
        if (asset == null)
        {
            Log.Error("Could not find data " + name);
            return rows;
        }

        string[] lines = asset.text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Length > 0)
                rows.Add(line.Split(','));
        }
        return rows;
    }

    public static float Float(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
