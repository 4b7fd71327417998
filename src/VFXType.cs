/// <summary>
/// Kinds of visual effect for hits, blocking, dashing and shockwaves.
/// </summary>
public enum VFXType {
    NormalHit,
    PartialChargeHit,
    FullyChargedHit,
    BlockHeld,
    BlockBroken,
    Dash,
    Shockwave,
    OnHit,
    HitMark,
}
