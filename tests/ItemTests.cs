/*
 * Drives pooled field items and gold through level 1-1 frames and checks their motion, pickup,
 * sprites and saving against the static Inventory, ItemCollection, DB and LevelManager state.
 * Every test starts from TestScene.Fresh, most of them through Drop.
 * FullInventoryToastsAndKeepsItem and SavesReadBackAfterRestart put back the inventory size, play
 * time and gold they change.
 */
using UnityEngine;
using Xunit;

public class ItemTests
{
    // A pooled field item at (x, y) on level 1-1's map, the player standing at playerX.
    static T Drop<T>(string prefab, float x, float y, float playerX) where T : FieldItemBase
    {
        TestScene.Fresh();
        TestScene.Map();
        TestScene.Player(playerX);
        T item = ObjectPool.Obtain(prefab).GetComponent<T>();
        item.transform.position = new Vector3(x, y);
        return item;
    }

    [Fact]
    public void DragSlowsAndItemLandsAtRest()
    {
        FieldItem item = Drop<FieldItem>("FieldItem", 0, 1, -5);
        // Two frames make one fixed step, which takes velocity 4 down to 3.94. Three seconds later
        // the item is at rest on the ground, with both velocities zero and its rigidbody off.
        item.velocityX = 4;
        Engine.Frames(2); // one fixed step
        Assert.Equal(3.94f, item.velocityX, 4);
        TestScene.Seconds(3);
        Assert.True(item.IsGround && !item.EnableRigidBody);
        Assert.Equal((0f, 0f), (item.velocityX, item.velocityY));
        Assert.InRange(item.transform.position.y, -0.1f, 0.1f);
        // Falling fast, it rests on the point its ray hit, not at the height its step reached.
        item = Drop<FieldItem>("FieldItem", 0, 1, -5);
        item.velocityY = -15;
        TestScene.Seconds(0.5f);
        Assert.True(item.IsGround);
        Assert.Equal(0f, item.transform.position.y, 4);
    }

    [Fact]
    public void WallFlipsOnlyOutwardMotion()
    {
        FieldItem outward = Drop<FieldItem>("FieldItem", 8.5f, 3, -5);
        // Obtained without Drop, since Drop would call TestScene.Fresh again; both items sit at x
        // 8.5 by the right wall.
        FieldItem inward = ObjectPool.Obtain("FieldItem").GetComponent<FieldItem>();
        inward.transform.position = new Vector3(8.5f, 3);
        (outward.velocityX, inward.velocityX) = (2, -2);
        Engine.Frames(2);
        Assert.True(outward.velocityX < 0 && inward.velocityX < 0);
    }

    [Fact]
    public void ItemPickedUpIntoInventory()
    {
        FieldItem item = Drop<FieldItem>("FieldItem", 0, 0, 0);
        item.Code = Item.Code.Slime_Jelly;
        // The code is removed from the collection first, so the true read afterwards shows that
        // the pickup recorded it.
        ItemCollection.Data.data.Remove((int)Item.Code.Slime_Jelly);
        int count = Inventory.Count;
        TestScene.Seconds(0.1f);
        Assert.Equal(count + 1, Inventory.Count);
        Assert.True(ItemCollection.Data.data[(int)Item.Code.Slime_Jelly]);
        Assert.False(item.gameObject.activeSelf);
    }

    [Fact]
    public void FullInventoryToastsAndKeepsItem()
    {
        // Inventory.Size is shared static state, so the finally puts it back even when an assert
        // fails.
        int size = Inventory.Size;
        try
        {
            FieldItem item = Drop<FieldItem>("FieldItem", 0, 0, 0);
            item.Code = Item.Code.Ring;
            // Setting the size to the current count leaves the inventory exactly full; count keeps
            // that number.
            int count = Inventory.Size = Inventory.Count;
            TestScene.Seconds(0.1f);
            Assert.Equal(T.Message.InventoryFull, UI.Find<UIMessage>().Text);
            Assert.True(count == Inventory.Count && item.gameObject.activeSelf);
            // A slot freed with the player still on the item: it is picked up.
            Inventory.Size++;
            TestScene.Seconds(0.1f);
            Assert.Equal(count + 1, Inventory.Count);
            Assert.False(item.gameObject.activeSelf);
        }
        finally { Inventory.Size = size; }
    }

    [Fact]
    public void GoldPickedUpAddsValue()
    {
        Gold coin = Drop<Gold>("Gold", 0, 0, 0);
        coin.Value = 60;
        int gold = Inventory.Gold;
        TestScene.Seconds(0.5f);
        Assert.Equal(gold + 60, Inventory.Gold);
        Assert.False(coin.gameObject.activeSelf);
    }

    [Fact]
    public void GoldSpriteByThreshold()
    {
        Gold coin = Drop<Gold>("Gold", 0, 3, -5);
        // The pairs sit on both sides of each threshold at 100, 50, 10 and 5; for example, 50 and
        // 49 give sprites 0 and 1. The value rides in the tuple, so a failure shows which one
        // broke.
        foreach (var (value, id) in new[] { (100, 4), (99, 0), (50, 0), (49, 1), (10, 1), (9, 3), (5, 3), (4, 2) })
        {
            coin.Value = value;
            Assert.Equal((value, id), (value, coin.sprite.spriteId));
        }
    }

    [Fact]
    public void SavesReadBackAfterRestart()
    {
        TestScene.Fresh();
        (int playTime, int gold) = (DB.PlayTime, Inventory.Gold);
        (DB.PlayTime, Inventory.Gold) = (1234, 777);
        Inventory.Add((int)Item.Code.Amulet, 1);
        int count = Inventory.Count;
        LevelManager.SetScore(7, 2);
        ItemCollection.Add(99);
        UserData.SaveAll();

        (DB.PlayTime, Inventory.Gold) = (0, 0);
        Inventory.Add((int)Item.Code.Ring, 1);
        LevelManager.SetScore(7, 3);
        ItemCollection.Data = new ItemCollectionData();
        // Everything after the save was overwritten or added in memory. Reopening the store and
        // loading each part acts as a restart, so the asserts pass only if the saved values come
        // back.
        DB.Open(); Inventory.Load(); LevelManager.Load(); ItemCollection.Load();

        Assert.Equal((1234, 777, count, 2), (DB.PlayTime, Inventory.Gold, Inventory.Count, LevelManager.GetScore(7)));
        Assert.True(ItemCollection.Data.data[99]);
        (DB.PlayTime, Inventory.Gold) = (playTime, gold);
        // Saving again after restoring play time and gold keeps 1234 and 777 out of the store for
        // later tests.
        UserData.SaveAll();
    }
}
