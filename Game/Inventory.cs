/*
 * Holds the player's item slots and gold as static state. Load rebuilds them from Inventory.txt
 * and Save writes them back in the same layout. Add fills free slots up to Size and records the
 * code in ItemCollection.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's items, one slot each, and gold. Saved as Inventory.txt: the gold, then a line
/// "code,durability" per slot.
/// </summary>
public class Inventory
{
    public static int BagSize;
    public static int Size;
    public static int Gold;

    static List<ItemSlot> slots = new List<ItemSlot>();

    public static int Count
    {
        get { return slots.Count; }
    }

    public static bool HasEmptySlot
    {
        get { return slots.Count < Size; }
    }

    public static void Add(int code, int count)
    {
        // Stops once Size slots are taken, so the rest of count is not added, but the code is
        // still recorded even when none fit.
        for (int i = 0; i < count && HasEmptySlot; i++)
        {
            slots.Add(new ItemSlot() { Code = code });
        }
        ItemCollection.Add(code);
    }

    public static void Load()
    {
        string[] lines = UserData.Read("Inventory.txt");
        // With no lines, gold is 0 and the slots stay empty.
        Gold = lines.Length > 0 ? int.Parse(lines[0]) : 0;
        slots.Clear();
        for (int i = 1; i < lines.Length; i++)
        {
            string[] r = lines[i].Split(',');
            // Each line needs two integer fields, or int.Parse throws.
            slots.Add(new ItemSlot() { Code = int.Parse(r[0]), Durability = int.Parse(r[1]) });
        }
    }

    public static void Save()
    {
        List<string> lines = new List<string>();
        lines.Add(Gold.ToString());
        foreach (ItemSlot slot in slots)
        {
            lines.Add(slot.Code + "," + slot.Durability);
        }
        File.WriteAllLines(UserData.FilePath("Inventory.txt"), lines);
    }
}
