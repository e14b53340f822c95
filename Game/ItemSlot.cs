public class ItemSlot
{
    public int Code;
    // A weapon's durability is its bullet count.
    public int Durability;
}
