/// <summary>
/// Hitbox kinds, each given an explicit integer value from zero to three.
/// </summary>
public enum HitboxType
{
    Normal = 0,
    Charged = 1,
    ShieldThrow = 2,
    PartialCharge = 3,
}
