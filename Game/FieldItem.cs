/*
 * Turns a pooled field drop into one specific inventory item. Setting Code renames the GameObject,
 * picks a matching sprite and, for grades other than Common and Material, attaches a pooled glow
 * effect. The GameObject name is the only place the code is kept, so both the getter and the
 * pickup parse it back. When a slot is free, pickup returns the object to the pool and adds one
 * unit to the inventory; releasing the item also hands its effect back to the pool.
 */
using UnityEngine;
using DG.Tweening;


public class FieldItem : FieldItemBase
{
    /// <summary>
    /// Kept so OnReleasePoolItem can return the effect to the pool; it stays null for Common and
    /// Material items.
    /// </summary>
    private FieldItemEffect     effect;

    public Item.Code Code
    {
        get
        {
            return gameObject.name.TryParse<Item.Code>();
        }
        set
        {
            gameObject.name = value.ToString();
            int spriteId = sprite.Collection.GetSpriteIdByName(gameObject.name);
            if (spriteId <= 0)
            {
                // Falls back to the text before the first underscore, so a name like A_B can reuse
                // the sprite named A.
                if (gameObject.name.Contains("_"))
                    spriteId = sprite.Collection.GetSpriteIdByName(gameObject.name.Split('_')[0]);
            }
            if (spriteId > 1)
            {
                sprite.SetSprite(spriteId);
                // Raises the sprite by half its height measured in units of 80; for example, a
                // height of 160 gives an offset of 1.
                var offsetY = sprite.GetSize().y / 80f / 2f;
                sprite.transform.localPosition = new Vector3(0, offsetY, 0);
            }

            Item.Data data = Code.GetData();
            if (data.Grade != Item.Grade.Common && data.Grade != Item.Grade.Material)
            {
                effect = ObjectPool.Obtain("FieldItemEffect").GetComponent<FieldItemEffect>();
                effect.transform.SetParent(transform);
                effect.transform.localPosition = Vector3.zero;
                effect.Grade = data.Grade;
            }
        }
    }

    override protected void onPickUp(Collider2D other)
    {
        if (Inventory.HasEmptySlot)
        {
            Item.Code code = gameObject.name.TryParse<Item.Code>();
            if (code != 0)
            {
                ObjectPool.Release(gameObject);
                Inventory.Add((int)code, 1);
            }
        }
        else
        {
            if (!UI.IsShow<UIMessage>())
                UI.Toast(T.Message.InventoryFull);
            // Cleared again so the base FixedUpdate re-enables the collider near the player, and
            // pickup can retry once a slot frees up.
            ate = false;
        }
    }

    public override void OnReleasePoolItem()
    {
        if (effect != null)
        {
            ObjectPool.Release(effect.gameObject);
            effect = null;
        }

        base.OnReleasePoolItem();
    }
}
