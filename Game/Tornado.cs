/*
 * Ground-hugging magic projectile. On show it moves horizontally toward the weapon's facing. Each
 * step it is snapped onto the platform beneath it, turned to face its travel, checked for monster
 * hits when CollisionEnable is set, and may be released once off screen. A coroutine keeps full
 * speed for part of the particle's lifetime and then slows it down. Each accepted hit stops the
 * particle looping and detaches the object from its parent.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;

public class Tornado : MagicBall
{
    override protected void onShow()
    {
        base.onShow();
        Sleep = false;
        // A Weapon.Direction.x of 0 or less sends it left.
        velocity.x = EffectInfo.Get(this, Option.Velocity) * (Weapon.Direction.x <= 0 ? -1 : 1);
        StartCoroutine(coColliderTimer(particle.duration*0.75f));
    }

    IEnumerator coColliderTimer(float time)
    {
        float orignVelocity = velocity.x;
        float curTime = 0;
        while (true)
        {
            yield return null;
            if(GameMap.Pause)
                continue;
            curTime += Time.deltaTime;
            // Speed holds until elapsed time reaches 60% of time, then drops to original / ratio.
            // With a 4 s particle, time is 3, so at 3.6 s the ratio is 2 and the speed halves; the
            // loop has no exit of its own.
            float slowTime = (curTime / (time*0.6f));
            if (1f <= slowTime)
            {
                velocity.x  = orignVelocity / slowTime;
            }
        }
    }

    override protected void FixedUpdate()
    {
        if (Sleep)
            return;

        // Clears vertical speed so that only horizontal motion carries over between steps.
        velocity.y = 0;

        if (moving && !GameMap.Pause)
        {
            time += Time.fixedDeltaTime;
            velocity += PhysicsEffect.gravity * (useGravity ? 1 : 0) * Time.fixedDeltaTime;

            Vector3 move = velocity * Time.deltaTime;

            transform.LookAt(transform.position + move);
            transform.position = transform.position + move;

            Vector3 p = transform.position;
            // Takes the first platform hit between 10 above and 10 below and sets the height to
            // it.
            RaycastHit2D hit = Physics2D.Raycast(p + Vector3.up * 10, -Vector2.up, 20, Layer.PlatformMask);

            if (hit.collider != null)
            {
                p.y = hit.point.y;
            }
            transform.position = p;

            transform.localEulerAngles = new Vector3(0, velocity.x <= 0 ? 180 : 0, -transform.localEulerAngles.x);

            if (CollisionEnable)
            {
                updateCollision();
            }

            screenOutTime = screenOutTime + Time.deltaTime;
            // Once a second has accumulated, the object is released if its screen point is more
            // than 100 pixels outside any edge and IsAutoRelease is set.
            if (screenOutTime >= 1f)
            {
                bool outCheck = false;
                p = Camera.main.WorldToScreenPoint(transform.position);
                if (p.x < -100)
                    outCheck = true;
                else if (p.x > Screen.width + 100)
                    outCheck = true;
                else if (p.y < -100)
                    outCheck = true;
                else if (p.y > Screen.height + 100)
                    outCheck = true;

                if (outCheck && IsAutoRelease)
                    release();
            }
        }
    }

    override protected void updateCollision()
    {
        RaycastHit2D hit = default(RaycastHit2D);
        if (circleCollider2D != null)
        {
            hit = Physics2D.CircleCast(transform.position, circleCollider2D.radius, -Vector2.right, 0, Layer.MonsterMasks);
        }
        else if (boxCollider2D != null)
        {
            hit = boxCollider2D.Cast(Layer.MonsterMasks);
        }

        if (hit.collider != null)
        {
            var unit = hit.collider.GetUnitComponent();
            // Without this option, the tick time defaults to 999999 before it is passed to
            // addHitList.
            float hitTickTime = EffectInfo.Get(this, Option.HitTickTime, 999999f);

            if (addHitList(unit, hitTickTime))
            {
                OnCollision(hit.collider, hit.point);
         
                particle.loop = false;
                gameObject.transform.SetParent(null);
            }
        }
    }
}
