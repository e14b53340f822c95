using System.Collections.Generic;

public class CharacterData
{
    /// <summary>
    /// Its text is the player prefab's name.
    /// </summary>
    public int Class;
    public int Species;
    public float HP;
    public int EXP;

    Dictionary<Item.Part, ItemSlot> equips = new Dictionary<Item.Part, ItemSlot>();

    public void equip(Item.Part part, ItemSlot slot)
    {
        equips[part] = slot;
    }

    /// <summary>
    /// null when nothing is worn there.
    /// </summary>
    public ItemSlot GetEquip(Item.Part part)
    {
        ItemSlot slot;
        equips.TryGetValue(part, out slot);
        return slot;
    }
}
