/*
 * Pooled physics object that routes trigger contacts to hooks by layer. Any of the four monster
 * layers goes to onTriggerMonster with the Monster found up the hierarchy, the player layer goes
 * to onTriggerPlayer, and all other layers are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class FieldObjectBase : FieldItemPhysics, IPoolItem
{
    virtual public void AwakePoolItem()
    {
    }

    virtual public void OnReleasePoolItem()
    {
    }

    virtual protected void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == Layer.MonsterArmor ||
            other.gameObject.layer == Layer.MonsterBody ||
            other.gameObject.layer == Layer.MonsterHead ||
            other.gameObject.layer == Layer.MonsterWeapon)
        {
            // GetComponentInParent returns null when no object up the hierarchy has the component,
            // so the hooks may receive null.
            onTriggerMonster(other.GetComponentInParent<Monster>(), other);
        }
        else if (other.gameObject.layer == Layer.Player)
        {
            onTriggerPlayer(other.GetComponentInParent<PlayerBase>(), other);
        }
    }
    virtual protected void onTriggerPlayer(PlayerBase player, Collider2D collider)
    {
    }

    virtual protected void onTriggerMonster(Monster monster, Collider2D collider)
    {
    }
}
