/*
 * Shuriken projectile built on Arrow. It casts circleCollider2D against monsters and platforms,
 * reports the hit, and detaches from its parent. A monster hit releases it at once. A platform hit
 * releases it after 0.1 seconds through a coroutine started by name, which AwakePoolItem stops by
 * the same name when the object is reused.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;


public class ShurikenObject : Arrow
{
    public tk2dSprite       shurikenSprite;
    
    private bool            isCollisionPlatform = false;

    public override void AwakePoolItem()
    {
        base.AwakePoolItem();
        useGravity = false;
        isCollisionPlatform = false;
        // StopCoroutine with a string only matches coroutines started with the same string, as
        // onCollisionPlatform does.
        StopCoroutine("coCollisionPlatform");
        DOTween.Kill(gameObject);
        isLookAtVelocity = false;
        CollisionEnable = false;
    } 

    IEnumerator coUpdateCollisionPlatform()
    {
        yield return null;
        while (true)
        {
            if (transform.parent == null)
            {
                yield return new WaitForSeconds(0.1f);
                break;
            }
            yield return null;
        }
    }
    public override void OnReleasePoolItem()
    {
        base.OnReleasePoolItem();
        DOTween.Kill(gameObject);
    }

    override protected void FixedUpdate()
    {
        base.FixedUpdate();

        // When the flag is set, turns the shuriken each step to face its direction of travel.
        if (isLookAtVelocity)
        {
            transform.LookAtDirection2D(velocity.normalized);
        }
    }

    override protected void updateCollision()
    {
        RaycastHit2D hit = circleCollider2D.Cast(Layer.MonsterPlatformMasks);
        // Skips any collider for which isHited returns true.
        if (hit.collider != null && !isHited(hit.collider))
        {
            OnCollision(hit.collider, hit.point);

            transform.SetParent(null);

            if (hit.collider.gameObject.layer == Layer.Platform)
            {
                onCollisionPlatform();
            }
            else
            {
                release();
            }
        }
    }
    public void setSprite(string name)
    {
        shurikenSprite.SetSprite(name);
    }

    private void onCollisionPlatform()
    {
        StartCoroutine("coCollisionPlatform");
    }

    IEnumerator coCollisionPlatform()
    {
        yield return new WaitForSeconds(0.1f);
        release();
    }
}
