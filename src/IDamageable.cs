/// <summary>
/// Contract for any object that can be handed a hit's hitbox data.
/// </summary>
public interface IDamageable
{
    void ReceiveHit(HitboxData hitboxData);
}
