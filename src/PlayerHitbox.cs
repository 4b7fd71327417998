/*
 * Acts as a trigger hitbox on a player's body part: on touching anything with an IDamageable in
 * its parents, it builds a HitboxData from the inherited stats and multipliers and hands it to
 * that target. The owning PlayerStateMachine is found once in Awake, supplies the player ID and
 * receives hit callbacks.
 */
using UnityEngine;

public class PlayerHitbox : DamageComponent
{
    [SerializeField] private int hitboxID = 1;
    [SerializeField] private int partID = 1;
    [Header("Hitbox Stats")]
    [SerializeField] private HitboxType hitboxType;
    PlayerStateMachine owner;

    private void Awake()
    {
        owner = GetComponentInParent<PlayerStateMachine>();
    }

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        // Your hitbox rules: only hit characters
        IDamageable target = other.GetComponentInParent<IDamageable>();
        if (target == null) return;
        
        IDamageable ownerDamageable = GetComponentInParent<IDamageable>();
        // Ignores collisions with the attacker's own damageable body.
        if (target == ownerDamageable) return;

        // IMPORTANT: multipliers
        int finalDamage = Mathf.RoundToInt(damage * damageMultiplier);
        int finalHitstun = Mathf.RoundToInt(hitstunFrames * hitstunMultiplier);
        float finalKnockback = knockbackAmount * knockbackMultiplier;
        int finalHitlag = Mathf.RoundToInt(hitlagFrames * hitlagMultiplier);

        HitboxData data = new HitboxData(owner.PlayerID, hitboxID, partID, hitboxType, finalDamage, finalKnockback, finalHitlag, shieldStunFrames);
        // Each hit creates a fresh data object, so subscriptions never pile up.
        data.OnHitSomething += TellOwnerItHitSomething;
        // hand it to the receiver
        target.ReceiveHit(data);
    }

    void TellOwnerItHitSomething(HitboxData data)
    {
        if(owner == null) return;
        owner.HitSomething(data);
    }
}
