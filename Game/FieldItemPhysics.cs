/*
 * Moves field objects by hand instead of letting Rigidbody2D simulate them. Each fixed step
 * applies horizontal drag, applies gravity while airborne, and casts a short downward ray that
 * snaps the object onto a platform. The EnableRigidBody setter keeps the rigidbody kinematic, so
 * it only receives positions. Landing calls the onGround hook for subclasses. Once both speeds are
 * zero on the ground, the simulation switches itself off until EnableRigidBody is set again.
 */
using UnityEngine;
using DG.Tweening.Core;

public class FieldItemPhysics : MonoBehaviour
{
    public bool UseGravity;
    public float velocityY;
    public float velocityX;

    public float airDrag;
    public float groundDrag;

    /// <summary>
    /// Cached in Awake; these fields hide the inherited Component members of the same names.
    /// </summary>
    protected Transform transform;
    protected Rigidbody2D rigidbody2D;
    
    private bool _enableRigidBody = false;
    protected bool _isGround = false;

    protected virtual void Awake()
    {
        this.transform = GetComponent<Transform>();
        this.rigidbody2D = GetComponent<Rigidbody2D>();
    }

    virtual protected void FixedUpdate()
    {
        if (GameMap.Pause || !EnableRigidBody)
            return;

        float deltaTime = Time.fixedDeltaTime;
        float posX = transform.position.x;
        float posY = transform.position.y;
        float posZ = transform.position.z;

        if (velocityX != 0)
        {
            //공기저항
            if (0 < velocityX)
            {
                // Drag combines a term proportional to speed with a fixed airDrag. With velocityX
                // 10, a tick of 0.02 and airDrag 1, the speed becomes 10 - 0.1 - 0.02 = 9.88. It
                // is clamped at 0 rather than allowed to reverse.
                velocityX = velocityX - (deltaTime * Mathf.Abs(velocityX)/2)  - airDrag * deltaTime;
                if (velocityX <= 0)
                    velocityX = 0;
            }
            else if (velocityX < 0)
            {
                velocityX = velocityX + (deltaTime * Mathf.Abs(velocityX) / 2) +  airDrag * deltaTime;
                if (velocityX >= 0)
                    velocityX = 0;
            }

            //지면 마찰력
            if (IsGround)
            {
                if (velocityX < 0)
                {
                    velocityX += groundDrag * deltaTime;
                    if (0 <= velocityX)
                        velocityX = 0;
                }
                else if (0 < velocityX)
                {
                    velocityX -= groundDrag * deltaTime;
                    if (velocityX <= 0)
                        velocityX = 0;
                }

                // Position advances at ten times the raw velocity.
                posX += velocityX * Time.deltaTime*10;
            }
            else
            {
                posX += velocityX * Time.deltaTime*10;
            }
        }

        if (!IsGround)
        {
            if (UseGravity)
            {
                //중력
                velocityY = velocityY + (deltaTime * Physics2D.gravity.y);
            }
            posY = posY + (velocityY * deltaTime);

            bool landTrace = false;

            // The ray is only cast while falling or at rest, so a rising object passes up through
            // platforms.
            if (velocityY <= 0)
            {
                //레이 캐스트
                RaycastHit2D hit = Physics2D.Raycast(new Vector3(posX, posY + 0.5f), -Vector2.up, 0.6f, Layer.PlatformMask);
                // The ray starts 0.5 above the new position and reaches 0.6 down, so it catches a
                // platform up to 0.1 below. For example, posY 2.05 probes from 2.55 down to 1.95.
                if (hit.collider != null)
                {
                    landTrace = true;
                    posY = hit.point.y;
                    rigidbody2D.position = new Vector3(posX, posY);
                    rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0); //착지후 속도는 0
                    _isGround = true;
                    onGround();
                    velocityY = 0;
                }
                else
                {
                    // _isGround is only cleared here, inside the airborne branch, so a landed
                    // object stays grounded until something else resets the flag, as
                    // FieldItemBase.AwakePoolItem does.
                    _isGround = false;
                }
            }

            if (landTrace == false)
                rigidbody2D.position = new Vector3(posX, posY, posZ);
        }

        if (rigidbody2D.position.x != posX || transform.position.y != posY)
            rigidbody2D.position = new Vector3(posX, posY, posZ);

        // Puts the object to sleep: later FixedUpdate calls return at once until EnableRigidBody
        // is set to true again.
        if(velocityY == 0 && velocityX == 0 && _isGround)
        {
            EnableRigidBody = false;
            UseGravity = false;
        }
    }

    public bool EnableRigidBody
    {
        set
        {
            _enableRigidBody = value;
            // The body stays kinematic in both states; the flag only switches collision detection
            // between Continuous and None.
            rigidbody2D.isKinematic = true;
            rigidbody2D.collisionDetectionMode = value ? CollisionDetectionMode2D.Continuous : CollisionDetectionMode2D.None;
        }
        get
        {
            return _enableRigidBody;
        }
    }

    public bool IsGround
    {
        get
        {
            return _isGround;
        }
    }

    public virtual void onGround()
    {
    }
}
