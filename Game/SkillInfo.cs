using System.Collections.Generic;

/// <summary>
/// Skills.txt: Name, CoolTime.
/// </summary>
public class SkillInfo
{
    // Cooldown in seconds by skill name.
    public static Dictionary<string, float> CoolTimes = new Dictionary<string, float>();

    public static void Init()
    {
        CoolTimes.Clear();
        foreach (string[] r in DB.Table("Skills"))
        {
            CoolTimes[r[0]] = DB.Float(r[1]);
        }
    }
}
