using System.Collections.Generic;
using System.IO;

/// <summary>
/// Level names and numbers (Levels.txt: Name, Level), and the best score of each level, saved as
/// LevelManager.txt with a line "level,score" each.
/// </summary>
public class LevelManager
{
    static Dictionary<string, int> levels = new Dictionary<string, int>();
    static Dictionary<int, int> scores = new Dictionary<int, int>();

    public static void LoadRequire()
    {
        levels.Clear();
        foreach (string[] r in DB.Table("Levels"))
        {
            levels[r[0]] = int.Parse(r[1]);
        }
    }

    public static void Load()
    {
        scores.Clear();
        foreach (string line in UserData.Read("LevelManager.txt"))
        {
            string[] r = line.Split(',');
            scores[int.Parse(r[0])] = int.Parse(r[1]);
        }
    }

    public static void Save()
    {
        List<string> lines = new List<string>();
        foreach (KeyValuePair<int, int> score in scores)
        {
            lines.Add(score.Key + "," + score.Value);
        }
        File.WriteAllLines(UserData.FilePath("LevelManager.txt"), lines);
    }

    /// <summary>
    /// Only a better score is kept.
    /// </summary>
    public static void SetScore(int level, int score)
    {
        if (GetScore(level) < score)
            scores[level] = score;
    }

    /// <summary>
    /// 0 for a level never completed.
    /// </summary>
    public static int GetScore(int level)
    {
        int score;
        scores.TryGetValue(level, out score);
        return score;
    }

    /// <summary>
    /// 0 for a name the data does not hold.
    /// </summary>
    public static int StringToLevel(string name)
    {
        int level;
        levels.TryGetValue(name, out level);
        return level;
    }
}
