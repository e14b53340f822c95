/*
 * Base class for pooled pickups lying in the field. AwakePoolItem resets physics, visuals and
 * pause listeners each time the pool hands the object out. Each physics step bounces the item
 * between the map walls and enables its collider only within 1 unit of the player. Landing starts
 * an endless bobbing tween on staticParent, tagged with the GameObject as its id so pause, resume
 * and the reset can all find it. pickUp marks the item as eaten before calling the onPickUp hook
 * that subclasses fill in.
 */
using UnityEngine;
using DG.Tweening;

public class FieldItemBase : FieldItemPhysics, IPoolItem
{
    public GameObject staticParent;
    public tk2dBaseSprite sprite;


    protected int value = 0;
    /// <summary>
    /// Set by pickUp; while it is true, FixedUpdate stops toggling the collider.
    /// </summary>
    protected bool ate;

    private Transform staticTransform;

    public virtual void AwakePoolItem()
    {
        GameMap.RegistObject(transform);

        ate = false;

        if (collider2D != null)
            collider2D.enabled = true;

        staticTransform = staticParent.transform;
        staticTransform.SetLocalY(0);

        sprite.SetAlpha(1);
        sprite.transform.localPosition = Vector3.zero;

        _isGround = false;
        base.UseGravity = true;
        base.EnableRigidBody = true;
        // Stops any bob tween left over from the previous use, so onGround can start a fresh one.
        DOTween.Kill(gameObject);

        GameMap.RegistPauseListener(onPause, onResume);
       
    }

    void onPause()
    {
        DOTween.Pause(gameObject);
    }

    void onResume()
    {
        DOTween.Play(gameObject);
    }

    virtual public void OnReleasePoolItem()
    {
    }

    private void OnDisable()
    {
        if (gameObject.activeInHierarchy)
        {
            ObjectPool.Release(gameObject);
        }
    }

    override protected void FixedUpdate()
    {
        if (GameMap.Pause || GameMap.Current == null)
            return;

        base.FixedUpdate();

        // Flips horizontal speed at a wall; for example, velocityX -1.5 past LeftWall becomes 1.5.
        if (transform.position.x <= GameMap.Current.LeftWall && velocityX < 0)
        {
            velocityX = velocityX * -1;
        }
        else if (GameMap.Current.RightWall <= transform.position.x && 0 < velocityX)
        {
            velocityX = velocityX * -1;
        }

        if (!ate && collider2D != null)
            collider2D.enabled = Vector2.Distance(transform.position, GameMap.Player.transform.position) <= 1;
    }

    public void pickUp(Collider2D other)
    {
        collider2D.enabled = false;
        ate = true;

        onPickUp(other);
    }

    virtual protected void onPickUp(Collider2D other)
    {
    }

    override public void onGround()
    {
        base.onGround();

        // The guard stops repeated landings from stacking tweens; inside the lambda, value is the
        // tween parameter, not the field.
        if (!DOTween.IsTweening(gameObject))
        {
            DOTween.To(value =>
            {
                if (GameMap.Pause)
                    return;

                staticTransform.SetLocalY(value);
            }, staticTransform.localPosition.y, staticTransform.localPosition.y + 0.1f, 1).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetId(gameObject);
        }
    }
    virtual public int Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }
}
