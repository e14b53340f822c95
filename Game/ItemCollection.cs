/*
 * Keeps a static map of item codes marked as obtained, filled by Inventory.Add. Load first sets a
 * fresh empty map, then replaces it with the deserialized file when one exists. Save overwrites
 * the file.
 */
using System.IO;
using ProtoBuf.Serializers;

/// <summary>
/// Every item code the player has had, saved as ItemCollection.dat through ItemCollectionSerializer.
/// </summary>
public class ItemCollection
{
    public static ItemCollectionData Data = new ItemCollectionData();

    public static void Add(int code)
    {
        // Marking a code twice just sets it to true again.
        Data.data[code] = true;
    }

    public static void Load()
    {
        string path = UserData.FilePath("ItemCollection.dat");
        Data = new ItemCollectionData();
        if (File.Exists(path))
        {
            using (FileStream stream = File.OpenRead(path))
            {
                Data = (ItemCollectionData)new ItemCollectionSerializer().Deserialize(stream, null, typeof(ItemCollectionData));
            }
        }
    }

    public static void Save()
    {
        using (FileStream stream = File.Create(UserData.FilePath("ItemCollection.dat")))
        {
            new ItemCollectionSerializer().Serialize(stream, Data);
        }
    }
}
