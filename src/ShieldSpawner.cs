using UnityEngine;

/// <summary>
/// Sits on a child of the fighter and throws its shield from there when PlayerStateMachine enters
/// ShieldThrow.
/// </summary>
public class ShieldSpawner : MonoBehaviour
{
    [SerializeField] private ShieldProjectile shieldProjectilePrefab;

    [Header("Shield Hit")]
    [SerializeField] private int hitboxID = 1;
    /// <summary>
    /// Kept apart from the sword parts so a sword hit and a shield hit are not taken for the same
    /// swing in the hit registry.
    /// </summary>
    [SerializeField] private int partID = 10;
    [SerializeField] private int damage = 1;
    [SerializeField] private float knockbackAmount = 8f;
    [SerializeField] private int hitlagFrames = 6;

    /// <summary>
    /// Spawns the shield at this object's position facing the thrower's way on the thrower's
    /// hurtbox layer, arms it as a ShieldThrow hit owned by playerID and launches it; the shield
    /// stun comes from the thrower's stats.
    /// </summary>
    public ShieldProjectile Shoot(int velocity, int playerID, PlayerStats stats, PlayerStateMachine owner)
    {
        if (shieldProjectilePrefab == null)
            return null;

        Quaternion facing = owner != null ? owner.transform.rotation : transform.rotation;
        ShieldProjectile projectile = Instantiate(shieldProjectilePrefab, transform.position, facing);
        // The prefab serves either side, so the shield takes the thrower's hurtbox layer, which is
        // the layer the other player's shield looks for.
        if (owner != null)
        {
            foreach (Collider2D hurtbox in owner.GetComponentsInChildren<Collider2D>(true))
            {
                if (hurtbox.CompareTag("Hurtbox"))
                {
                    foreach (Collider2D shieldCollider in projectile.GetComponentsInChildren<Collider2D>(true))
                        shieldCollider.gameObject.layer = hurtbox.gameObject.layer;
                }
            }
        }

        HitboxData data = new HitboxData(playerID, hitboxID, partID, HitboxType.ShieldThrow, damage, knockbackAmount, hitlagFrames, stats.ShieldStunEarlyFrames);
        ShieldProjectileHitsript hitscript = projectile.GetComponentInChildren<ShieldProjectileHitsript>();
        if (hitscript != null)
            hitscript.Initialize(data, playerID, owner);

        projectile.Launch(velocity);
        return projectile;
    }
}
