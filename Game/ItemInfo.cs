using System.Collections.Generic;

/// <summary>
/// Items.txt: Code, Grade, Part, Effect, then the ATTACK options Bullets, Velocity.
/// </summary>
public class ItemInfo
{
    static Dictionary<Item.Code, Item.Data> items = new Dictionary<Item.Code, Item.Data>();

    public static void Init()
    {
        items.Clear();
        foreach (string[] r in DB.Table("Items"))
        {
            Item.Data data = new Item.Data();
            data.Grade = r[1].TryParse<Item.Grade>();
            data.Part = r[2].TryParse<Item.Part>();
            data.Effect = r[3];
            // An empty cell leaves the option unset.
            for (int c = 4; c < r.Length; c++)
            {
                if (r[c].Length > 0)
                    data.values[(int)Item.Info.ATTACK][(Option)(c - 4)] = DB.Float(r[c]);
            }
            items[r[0].TryParse<Item.Code>()] = data;
        }
    }

    public static Item.Data Get(Item.Code code)
    {
        Item.Data data;
        items.TryGetValue(code, out data);
        return data;
    }
}
