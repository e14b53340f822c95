using UnityEngine;

public class Weapon : MonoBehaviour
{
    public Unit owner;

    /// <summary>
    /// The owner's facing.
    /// </summary>
    public Vector3 Direction
    {
        get
        {
            return owner.Direction;
        }
    }
}
