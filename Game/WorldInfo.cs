using System.Collections.Generic;

/// <summary>
/// Worlds.txt holds two tables, each with its header line: the levels (Level, Map, WaveTime and the
/// per-wave growth of HP, Damage, EXP, Gold), then their monsters (Level, Wave, Monster, GenCount,
/// GenCountPerTick, Delay, CoolTime, and optionally HP, Damage, EXP, Gold replacing the unit's own).
/// </summary>
public class WorldInfo
{
    public class Difficult
    {
        public float HPPerWave;
        public float DamagePerWave;
        public float ExpPerWave;
        public float GoldPerWave;
    }

    public class MonsterGenInfo
    {
        public Unit.Code Code;
        public int GenCount;
        public int GenCountPerTick;
        public float Delay;
        public float CoolTime;
        public float CurerntTime;
        public bool IsOverride;
        public Unit.Stat Override;

        public MonsterGenInfo Clone()
        {
            return (MonsterGenInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// A level: its waves, each a list of the monsters it spawns.
    /// </summary>
    public class Waves : List<List<MonsterGenInfo>>
    {
        public string mapName;
        public float WaveTime;
        public Difficult difficult;

        // GameMap counts the entries down, so each play gets copies of them.
        public Waves Clone()
        {
            Waves waves = new Waves() { mapName = mapName, WaveTime = WaveTime, difficult = difficult };
            foreach (List<MonsterGenInfo> wave in this)
            {
                waves.Add(wave.ConvertAll(x => x.Clone()));
            }
            return waves;
        }
    }

    static Dictionary<string, Waves> worlds = new Dictionary<string, Waves>();

    public static void Init()
    {
        worlds.Clear();
        bool monsters = false;
        foreach (string[] r in DB.Table("Worlds"))
        {
            // The second table's header.
            if (r[0] == "Level")
            {
                monsters = true;
                continue;
            }

            if (!monsters)
            {
                worlds[r[0]] = new Waves()
                {
                    mapName = r[1],
                    WaveTime = DB.Float(r[2]),
                    difficult = new Difficult() { HPPerWave = DB.Float(r[3]), DamagePerWave = DB.Float(r[4]), ExpPerWave = DB.Float(r[5]), GoldPerWave = DB.Float(r[6]) },
                };
                continue;
            }

            Waves waves = worlds[r[0]];
            int wave = int.Parse(r[1]);
            while (waves.Count < wave)
            {
                waves.Add(new List<MonsterGenInfo>());
            }

            MonsterGenInfo mon = new MonsterGenInfo() { Code = r[2].TryParse<Unit.Code>(), GenCount = int.Parse(r[3]), GenCountPerTick = int.Parse(r[4]), Delay = DB.Float(r[5]), CoolTime = DB.Float(r[6]) };
            if (r.Length > 7)
            {
                mon.IsOverride = true;
                mon.Override = new Unit.Stat() { HP = DB.Float(r[7]), Damage = DB.Float(r[8]), EXP = int.Parse(r[9]), Gold = int.Parse(r[10]) };
            }
            waves[wave - 1].Add(mon);
        }
    }

    /// <summary>
    /// null, with the error logged, for a level the data does not hold.
    /// </summary>
    public static Waves Get(string level)
    {
        Waves waves;
        if (!worlds.TryGetValue(level, out waves))
            Log.Error("Could not find level " + level);
        return waves;
    }
}
