using UnityEngine;

public class MagicBall : PhysicsEffect
{
    /// <summary>
    /// A sleeping ball does not move; it sleeps from when it is taken until shown.
    /// </summary>
    public bool Sleep;

    public override void AwakePoolItem()
    {
        base.AwakePoolItem();
        Sleep = true;
    }

    override protected void FixedUpdate()
    {
        if (Sleep)
            return;

        base.FixedUpdate();
    }
}
