/*
 * Moves a pooled effect each physics step while it is moving and the game is not paused, adds
 * gravity when asked, lets subclasses test for hits in updateCollision, and releases the effect
 * once it has flown off screen. AwakePoolItem resets it for reuse, and onShow starts it moving.
 * Each unit's last hit time, measured by the effect's own flight clock, is kept so repeated hits
 * can be spaced out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Effect that flies by its velocity and damages what it hits.
/// </summary>
public class PhysicsEffect : Effect
{
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);

    public Vector3 velocity;
    public bool useGravity;
    public bool moving;
    public float time;
    public float screenOutTime;
    public bool IsAutoRelease = true;
    public bool CollisionEnable;

    protected CircleCollider2D circleCollider2D;
    protected BoxCollider2D boxCollider2D;

    /// <summary>
    /// Flight time of each unit's last hit.
    /// </summary>
    private Dictionary<Unit, float> hitList = new Dictionary<Unit, float>();

    protected override void Awake()
    {
        base.Awake();
        circleCollider2D = GetComponent<CircleCollider2D>();
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    public override void AwakePoolItem()
    {
        base.AwakePoolItem();
        moving = false;
        time = 0;
        screenOutTime = 0;
        velocity = Vector3.zero;
        // A reused effect must not keep the previous flight's hits, or its first hits could be
        // refused.
        hitList.Clear();
    }

    override protected void onShow()
    {
        base.onShow();
        moving = true;
        CollisionEnable = true;
    }

    virtual protected void FixedUpdate()
    {
        if (moving && !GameMap.Pause)
        {
            time += Time.fixedDeltaTime;
            // With gravity on and a 0.02 s step, y velocity drops by 0.1962 per step; with it off
            // the factor is 0.
            velocity += gravity * (useGravity ? 1 : 0) * Time.fixedDeltaTime;

            transform.position = transform.position + velocity * Time.deltaTime;

            if (CollisionEnable)
            {
                updateCollision();
            }

            screenOutTime = screenOutTime + Time.deltaTime;
            // Only checked after a second of flight, so an effect that starts outside the view has
            // time to enter; the screen test allows 100 pixels beyond each edge.
            if (screenOutTime >= 1f && IsAutoRelease)
            {
                Vector3 p = Camera.main.WorldToScreenPoint(transform.position);
                if (p.x < -100 || p.x > Screen.width + 100 || p.y < -100 || p.y > Screen.height + 100)
                    release();
            }
        }
    }

    virtual protected void updateCollision()
    {
    }

    /// <summary>
    /// Damages the unit hit, if any, by the owner's attack.
    /// </summary>
    virtual protected void OnCollision(Collider2D collider, Vector2 point)
    {
        Unit unit = collider.GetUnitComponent();
        if (unit != null)
        {
            hitList[unit] = time;
            if (owner != null)
                unit.damage(owner.stat.Damage, owner);
        }
    }

    /// <summary>
    /// Records a hit and returns true, unless the unit was hit less than tickTime ago.
    /// </summary>
    public bool addHitList(Unit unit, float tickTime)
    {
        if (unit == null)
            return false;

        float last;
        // With tickTime 0.5 and a last hit at 1.2, a check at 1.5 is refused, but one at 1.7 is
        // recorded.
        if (hitList.TryGetValue(unit, out last) && time - last < tickTime)
            return false;

        hitList[unit] = time;
        return true;
    }

    public bool isHited(Collider2D collider)
    {
        Unit unit = collider.GetUnitComponent();
        return unit != null && hitList.ContainsKey(unit);
    }
}
