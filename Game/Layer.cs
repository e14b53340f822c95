/// <summary>
/// Physics layers of the project, and their masks.
/// </summary>
public class Layer
{
    public const int Platform = 8;
    public const int Player = 9;
    public const int MonsterArmor = 10;
    public const int MonsterBody = 11;
    public const int MonsterHead = 12;
    public const int MonsterWeapon = 13;
    public const int Item = 14;

    /// <summary>
    /// A mask sets bit n for layer n: Platform 8 gives 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int PlatformMask = 1 << Platform;
    /// <summary>
    /// Ors bits 10 to 13, so one mask matches any monster layer.
    /// </summary>
    public const int MonsterMasks = 1 << MonsterArmor | 1 << MonsterBody | 1 << MonsterHead | 1 << MonsterWeapon;
    public const int MonsterPlatformMasks = PlatformMask | MonsterMasks;
}
