/// <summary>
/// Carries one hit's final stats from a hitbox to whatever it strikes; every value except the
/// callback is set once in the constructor. PlayerHitbox fills it with already multiplied damage,
/// knockback and hitlag, and hooks OnHitSomething so a reported hit is forwarded to the attacking
/// player.
/// </summary>
public class HitboxData
{
    public UnityEngine.Events.UnityAction<HitboxData> OnHitSomething;
    public int HitboxID { get; private set; }
    public int PartID { get; private set; }
    public int OwnerID { get; private set; }
    public HitboxType Type { get; private set; }
    public int Damage { get; private set; }
    public float KnockbackAmount { get; private set; }
    public int HitlagFrames { get; private set; }
    public int ShieldStunFrames { get; private set; }

    public HitboxData(int ownerID, int hitboxID, int partID, HitboxType type, int damage, float knockbackAmount, int hitlagFrames, int shieldStunFrames)
    {
        OwnerID = ownerID;
        HitboxID = hitboxID;
        PartID = partID;
        Type = type;
        Damage = damage;
        KnockbackAmount = knockbackAmount;
        HitlagFrames = hitlagFrames;
        ShieldStunFrames = shieldStunFrames;
    }
}
