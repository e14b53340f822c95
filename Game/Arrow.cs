using UnityEngine;

public class Arrow : PhysicsEffect
{
    public bool isLookAtVelocity;

    /// <summary>
    /// An arrow stops where it hits.
    /// </summary>
    override protected void OnCollision(Collider2D collider, Vector2 point)
    {
        base.OnCollision(collider, point);
        moving = false;
    }
}
