using System.Collections.Generic;

/// <summary>
/// Characters.txt: Class, HP, Damage, Speed, AttackSpeed, Weapon (the starting weapon's item code).
/// </summary>
public class CharacterInfo
{
    static Dictionary<int, Unit.Stat> stats = new Dictionary<int, Unit.Stat>();

    public static void Init()
    {
        stats.Clear();
        Character.Current = null;
        foreach (string[] r in DB.Table("Characters"))
        {
            int characterClass = int.Parse(r[0]);
            float hp = DB.Float(r[1]);
            stats[characterClass] = new Unit.Stat() { HP = hp, MaxHP = hp, Damage = DB.Float(r[2]), Speed = DB.Float(r[3]), AttackSpeed = DB.Float(r[4]) };

            // The first class is the one played, wearing its weapon with the weapon's bullets as
            // durability.
            if (Character.Current == null)
            {
                Item.Code weapon = r[5].TryParse<Item.Code>();
                ItemSlot slot = new ItemSlot() { Code = (int)weapon, Durability = (int)weapon.GetData()[Item.Info.ATTACK, Option.Bullets] };

                Character.Current = new CharacterData() { Class = characterClass, HP = hp };
                Character.Current.equip(Item.Part.WEAPON, slot);
            }
        }
    }

    public static Unit.Stat GetStat(int characterClass)
    {
        Unit.Stat stat;
        stats.TryGetValue(characterClass, out stat);
        return stat;
    }
}
