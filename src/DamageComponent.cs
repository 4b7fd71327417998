/*
 * Deals hits through a 2D trigger. When the trigger overlaps a collider from a different root
 * hierarchy that has an IDamageable on itself or a parent, it scales the serialized damage,
 * knockback and hitlag by per-instance multipliers and sends them to that target as a HitboxData.
 * The setters let other code change the scaling between hits, and every multiplier starts at 1.
 */
using UnityEngine;

public class DamageComponent : MonoBehaviour
{
    [Header("Damage")]
    [SerializeField] protected int damage;
    [Header("Hitstun")]
    [SerializeField] protected int hitstunFrames;
    [Header("Knockback")]
    [SerializeField] protected float knockbackAmount;
    [SerializeField] protected int hitlagFrames;
    [Header("Shield Stun")]
    [SerializeField] protected int shieldStunFrames;

    protected float damageMultiplier = 1f;
    protected float knockbackMultiplier = 1f;
    protected float hitlagMultiplier = 1f;
    protected float hitstunMultiplier = 1f;

    // Overridable to allow subclasses to filter or restrict collision logic
    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        // Don't hit ourselves
        if (other.transform.root == transform.root) return;

        // Try to fetch the parent's IDamageable interface
        var target = other.GetComponentInParent<IDamageable>();
        if (target == null) return;

        // RoundToInt sends halves to the even integer, so damage 7 with multiplier 1.5 gives 10.5,
        // which becomes 10.
        int scaledDamage = Mathf.RoundToInt(damage * damageMultiplier);
        float scaledKnockback = knockbackAmount * knockbackMultiplier;
        int scaledHitlag = Mathf.RoundToInt(hitlagFrames * hitlagMultiplier);

        // Knockback stays a float and shield stun frames are passed unscaled; only damage and
        // hitlag are rounded to whole values.
        HitboxData data = new HitboxData(0, 1, 1, HitboxType.Normal, scaledDamage, scaledKnockback, scaledHitlag, shieldStunFrames);

        target.ReceiveHit(data);
    }

    public void SetDamageMultiplier(float value) { damageMultiplier = value; }
    public void SetKnockbackMultiplier(float value) { knockbackMultiplier = value; }
    public void SetHitlagMultiplier(float value) { hitlagMultiplier = value; }
    public void SetHitstunMultiplier(float value) { hitstunMultiplier = value; }

}
