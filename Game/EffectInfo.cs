using System.Collections.Generic;

/// <summary>
/// Effects.txt: the effect (prefab) name, then the options Velocity, HitTickTime.
/// </summary>
public class EffectInfo
{
    static Dictionary<string, Dictionary<Option, float>> effects = new Dictionary<string, Dictionary<Option, float>>();

    public static void Init()
    {
        effects.Clear();
        foreach (string[] r in DB.Table("Effects"))
        {
            Dictionary<Option, float> options = new Dictionary<Option, float>();
            // Column c holds Option c; an empty cell leaves it unset.
            for (int c = 1; c < r.Length; c++)
            {
                if (r[c].Length > 0)
                    options[(Option)c] = DB.Float(r[c]);
            }
            effects[r[0]] = options;
        }
    }

    public static float Get(Effect effect, Option option, float defaultValue = 0)
    {
        Dictionary<Option, float> options;
        float value;
        if (effects.TryGetValue(effect.name, out options) && options.TryGetValue(option, out value))
            return value;
        return defaultValue;
    }
}
