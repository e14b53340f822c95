/// <summary>
/// Texts shown to the player.
/// </summary>
public class T
{
    public class Message
    {
        public const string InventoryFull = "The inventory is full.";
    }
}
