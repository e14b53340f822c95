/*
 * Registers the map as GameMap.Current and gives the camera its walls. It scrolls a parallax layer
 * against the camera's follow target and shakes a background camera. shake starts random
 * three-step tweens on both axes, and updateShake applies them each frame. Wall positions fall
 * back to ±8 when unassigned. getGround and onGenerateMonster set a monster on the platform below
 * a chosen X.
 */
using UnityEngine;
using DG.Tweening;

public class MapBase : MonoBehaviour, IPoolItem {
  [SerializeField]
  protected Transform rightWall;
  [SerializeField]
  protected Transform leftWall;
  [SerializeField]
  protected Transform backgroundCamera;
  [SerializeField]
  protected Transform parallaxScroll;

  private Vector3 backgroundCameraOriginPosition;
  private float shakeXValue;
  private float shakeYValue;

  private void Awake() {
    AwakePoolItem();
    // Records the start position, so that y and z can be restored when the shake ends.
    backgroundCameraOriginPosition = backgroundCamera.position;
  }

  public void AwakePoolItem() {
    GameCamera.RightWall = rightWall;
    GameCamera.LeftWall = leftWall;

    GameMap.Current = this;
  }

  public void OnReleasePoolItem() {

  }

  void Update() {

    parallax(parallaxScroll, 1);

    if (backgroundCamera != null) {
      updateShake();
    }
  }

  protected void parallax(Transform target, float depth) {
    if (GameCamera.FollowTarget != null && GameCamera.IsFollowing) {

      // The layer scrolls against the target's x.
      float x = -GameCamera.FollowTarget.position.x;

      float maxRight = x;
      if (rightWall != null) {
        maxRight = -(RightWall - GameCamera.Width / 2f);
      }

      float maxLeft = x;
      if (leftWall != null) {
        maxLeft = -(LeftWall + GameCamera.Width / 2f);
      }

      // Clamps x so the layer stops once the camera edge reaches a wall. For example, RightWall 8
      // and width 6 give maxRight -5, so a target at x=7 (x=-7) becomes -5.
      if (maxLeft < x) {
        x = maxLeft;
      }
      else if (x < maxRight) {
        x = maxRight;
      }

      // Divides by 7.5 plus depth. For example, x=-5 with depth 1 gives about -0.59, so the layer
      // moves far less than the camera.
      target.position = new Vector3(x / (7.5f + depth), target.position.y, target.position.z);
    }
  }

  protected void updateShake() {
    Vector3 backgroundPosition = backgroundCamera.position;

    // When both offsets are zero, x snaps to 0 and y and z return to their start.
    if (shakeXValue == 0 && shakeYValue == 0) {
      backgroundPosition.x = 0;
      backgroundPosition.y = backgroundCameraOriginPosition.y;
      backgroundPosition.z = backgroundCameraOriginPosition.z;
    }
    else {
      // While shaking, x accumulates the offset on every frame, and y adds the offset to the
      // current y.
      backgroundPosition.x += shakeXValue;
      backgroundPosition.y = backgroundCamera.position.y + shakeYValue;
    }


    backgroundCamera.position = backgroundPosition;
  }

  public void shake(float value = 0.02f, float time = 0.025f) {
    shakeX(value, time);
    shakeY(value, time);
    // The main camera gets half the amplitude for 60% of the time.
    GameCamera.Shake(value / 2f, time * 0.6f);
  }

  private void shakeX(float value, float time) {
    // Picks a random direction and a strength factor drawn by MathUtil.random(0.7f, 1f).
    int dir = MathUtil.random(0, 100) < 50 ? -1 : 1;
    float retouch = MathUtil.random(0.7f, 1f);

    // Three chained tweens run 0 to -v, then -v to +v over double the time, then back to 0, four
    // times time in all. For example, value 0.02 and factor 0.8 with dir 1 give 0 → -0.016 → 0.016
    // → 0.
    DOTween.To(
      x => {
        shakeXValue = x;
      },
      0,
      -value * dir * retouch,
      time
    ).OnComplete(() => {
      DOTween.To(
        x => {
          shakeXValue = x;
        },
        -value * dir * retouch,
        value * dir * retouch,
        time * 2
      ).OnComplete(() => {
        DOTween.To(
          x => {
            shakeXValue = x;
          },
          value * dir * retouch,
          0,
          time
        ).OnComplete(() => {
          shakeXValue = 0;
        }).SetId(gameObject);
      }).SetId(gameObject);
    }).SetId(gameObject);
  }

  private void shakeY(float value, float time) {
    // Same pattern as shakeX, for the vertical offset.
    int dir = MathUtil.random(0, 100) < 50 ? -1 : 1;
    float retouch = MathUtil.random(0.7f, 1f);

    DOTween.To(
      x => {
        shakeYValue = x;
      },
      0,
      -value * dir * retouch,
      time
    ).OnComplete(() => {
      DOTween.To(
        x => {
          shakeYValue = x;
        },
        -value * dir * retouch,
        value * dir * retouch,
        time * 2
      ).OnComplete(() => {
        DOTween.To(
          x => {
            shakeYValue = x;
          },
          value * dir * retouch,
          0,
          time
        ).OnComplete(() => {
          shakeYValue = 0;
        }).SetId(gameObject);
      }).SetId(gameObject);
    }).SetId(gameObject);
  }

  public float RightWall {
    get {
      if (rightWall != null) return rightWall.position.x;
      // Fallback when no wall is assigned.
      return 8f;
    }
  }

  public float LeftWall {
    get {
      if (leftWall != null) return leftWall.position.x;
      return -8f;
    }
  }

  public float getGround(float x) {
    // Casts down 20 units from y=10, so only platforms between y=10 and y=-10 are found. A miss
    // returns 0.
    RaycastHit2D hit = Physics2D.Raycast(new Vector2(x, 10), -Vector2.up, 20, Layer.PlatformMask);
    if (hit.collider != null) {
      return hit.point.y;
    }

    return 0;
  }

  public virtual void onGenerateMonster(Monster monster, float positionX = 0) {
    float x = positionX;
    // A zero X means no position was given, so a wall is picked at random.
    if (x == 0) {
      x = MathUtil.random(0, 1) == 0 ? RightWall : LeftWall;
    }
    float y = getGround(x);
    monster.transform.position = new Vector3(x, y, 0f);
  }
}
