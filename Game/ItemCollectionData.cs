using System.Collections.Generic;

/// <summary>
/// Which item codes the player has collected. ItemCollectionSerializer writes and reads it.
/// </summary>
public class ItemCollectionData
{
    public Dictionary<int, bool> data = new Dictionary<int, bool>();
}
