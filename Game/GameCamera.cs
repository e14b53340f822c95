using UnityEngine;

/// <summary>
/// The main camera: follows FollowTarget's x, keeping the view between the map's walls, and shakes.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public static Transform RightWall;
    public static Transform LeftWall;
    public static Transform FollowTarget;
    public static bool IsFollowing = true;

    static float shakeValue;
    static float shakeTime;

    // The position before the shake is added.
    Vector3 position;

    void Awake()
    {
        position = transform.position;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && UI.OnEscapeKeyDown != null)
            UI.OnEscapeKeyDown();
    }

    void LateUpdate()
    {
        if (FollowTarget != null && IsFollowing)
        {
            float x = FollowTarget.position.x;
            float half = Width / 2f;
            // The view's edges stop at the walls. A map narrower than the view keeps its left edge.
            if (RightWall != null && RightWall.position.x - half < x)
                x = RightWall.position.x - half;
            if (LeftWall != null && x < LeftWall.position.x + half)
                x = LeftWall.position.x + half;
            position.x = x;
        }

        Vector3 p = position;
        if (0 < shakeTime)
        {
            shakeTime -= Time.deltaTime;
            p.x += MathUtil.random(-shakeValue, shakeValue);
            p.y += MathUtil.random(-shakeValue, shakeValue);
        }
        transform.position = p;
    }

    /// <summary>
    /// View width in world units: the orthographic size is half the view's height.
    /// </summary>
    public static float Width
    {
        get
        {
            Camera camera = Camera.main;
            if (camera == null)
                return 0;
            return camera.orthographicSize * 2f * Screen.width / Screen.height;
        }
    }

    public static void Shake(float value, float time)
    {
        shakeValue = value;
        shakeTime = time;
    }
}
