/*
 * Keeps a flying monster hovering at a set height above the platform below it, plus an optional
 * random offset chosen once per instance. Gravity stays off while it is alive and comes back on
 * when it dies. Facing follows the sign of its horizontal velocity.
 */
using UnityEngine;

public class FlyingMonster : Monster {

  public float flyHeight = 0;
  protected float randomedHeight = 0;

  public bool randomHeight = true;

  protected override void Awake() {
    base.Awake();
    if (randomHeight) {
      // The offset is picked in Awake, so later init calls reuse the same offset.
      randomedHeight = MathUtil.random(-0.35f, 0.35f);
    } else {
      randomedHeight = 0;
    }
  }

  public override void init() {
    base.init();

    transform.SetLocalY(flyHeight + randomedHeight);

    rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0f);

    if (GameMap.Player != null) {
      Direction = (GameMap.Player.transform.position.x < transform.position.x) ? UnitPhysics.Left : UnitPhysics.Right;
    }

    UseGravity = false;
  }

  protected override void onDie() {
    base.onDie();

    enablePhysics = true;
    UseGravity = true;
  }

  protected override void FixedUpdate() {
    if (GameMap.Pause || GameMap.Current == null) return;

    base.FixedUpdate();

    if (HP > 0) {
      RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 10, Layer.PlatformMask);
      if (hit.collider != null) {
        // Snaps to the hit point plus the height on every physics step. For example, ground at
        // y=-2 with flyHeight 1.5 and offset 0.2 gives y=-0.3.
        rigidbody2D.position = new Vector3(rigidbody2D.position.x, hit.point.y + flyHeight + randomedHeight);
      }
      else {
        Log.Error("Could not find ground");
      }

      if (rigidbody2D.velocity.x < 0) {
        Direction = UnitPhysics.Left;
      }
      else if (rigidbody2D.velocity.x > 0) {
        Direction = UnitPhysics.Right;
      }
    }
  }
}
