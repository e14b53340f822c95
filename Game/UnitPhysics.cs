using UnityEngine;

/// <summary>
/// Unit motion through Rigidbody2D.velocity: gravity while airborne and landing on platforms.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class UnitPhysics : MonoBehaviour {
  public static readonly Vector3 Left = Vector3.left;
  public static readonly Vector3 Right = Vector3.right;

  public Vector3 Direction = Right;
  public bool UseGravity = true;
  public bool enablePhysics = true;

  protected Rigidbody2D rigidbody2D;
  protected bool isGround = false;

  protected virtual void Awake() {
    rigidbody2D = GetComponent<Rigidbody2D>();
  }

  protected virtual void FixedUpdate() {
    if (GameMap.Pause || !enablePhysics) return;

    float deltaTime = Time.fixedDeltaTime;
    Vector2 velocity = rigidbody2D.velocity;

    if (UseGravity && !isGround) {
      velocity.y += Physics2D.gravity.y * deltaTime;
    }

    bool landed = false;
    // As FieldItemPhysics: the ray starts 0.5 above the feet and, while falling or level, reaches
    // 0.1 below them plus this step's fall.
    if (velocity.y <= 0) {
      Vector3 p = transform.position;
      RaycastHit2D hit = Physics2D.Raycast(new Vector2(p.x, p.y + 0.5f), -Vector2.up, 0.6f - velocity.y * deltaTime, Layer.PlatformMask);
      if (hit.collider != null) {
        rigidbody2D.position = new Vector2(p.x, hit.point.y);
        velocity.y = 0;
        landed = !isGround;
        isGround = true;
      }
      else {
        isGround = false;
      }
    }
    else {
      isGround = false;
    }

    rigidbody2D.velocity = velocity;

    // Sent once per landing, after the velocity is written, so OnGround may change it.
    if (landed) {
      OnGround();
    }
  }

  /// <summary>
  /// Sets the horizontal speed. With turn, the unit faces the way it moves.
  /// </summary>
  public void move(float speed, bool turn) {
    rigidbody2D.velocity = new Vector2(speed, rigidbody2D.velocity.y);
    if (turn && speed != 0) {
      Direction = speed < 0 ? Left : Right;
    }
  }

  /// <summary>
  /// Without force, only a grounded unit jumps.
  /// </summary>
  public void jump(float power, bool force) {
    if (!force && !isGround) return;

    rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, power);
    isGround = false;
  }

  /// <summary>
  /// Stops the horizontal motion; without onlyX the vertical one too.
  /// </summary>
  public void stopMove(bool onlyX) {
    rigidbody2D.velocity = new Vector2(0, onlyX ? rigidbody2D.velocity.y : 0);
  }

  protected virtual void OnGround() {
  }
}
