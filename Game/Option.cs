/// <summary>
/// Option values of items and effects. The data tables' option columns follow this order.
/// </summary>
public enum Option
{
    Bullets,
    Velocity,
    HitTickTime,
}
