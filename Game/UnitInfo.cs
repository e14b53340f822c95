using System.Collections.Generic;

/// <summary>
/// Units.txt: Code, HP, Damage, Speed, AttackSpeed, EXP, Gold, Drop (item code, empty for none).
/// </summary>
public class UnitInfo
{
    static Dictionary<Unit.Code, Unit.Stat> stats = new Dictionary<Unit.Code, Unit.Stat>();
    static Dictionary<Unit.Code, Item.Code> drops = new Dictionary<Unit.Code, Item.Code>();

    public static void Init()
    {
        stats.Clear();
        drops.Clear();
        foreach (string[] r in DB.Table("Units"))
        {
            Unit.Code code = r[0].TryParse<Unit.Code>();
            float hp = DB.Float(r[1]);
            stats[code] = new Unit.Stat() { Code = code, HP = hp, MaxHP = hp, Damage = DB.Float(r[2]), Speed = DB.Float(r[3]), AttackSpeed = DB.Float(r[4]), EXP = int.Parse(r[5]), Gold = int.Parse(r[6]) };
            drops[code] = r[7].TryParse<Item.Code>();
        }
    }

    /// <summary>
    /// The stored stat itself, not a copy.
    /// </summary>
    public static Unit.Stat GetInfo(Unit.Code code)
    {
        Unit.Stat stat;
        stats.TryGetValue(code, out stat);
        return stat;
    }

    public static Item.Code GetDrop(Unit.Code code)
    {
        Item.Code drop;
        drops.TryGetValue(code, out drop);
        return drop;
    }
}
