/*
 * Serializable tuning values for one player. The Header attributes split the fields in the Unity
 * Inspector into Input, Health, Movement, Attacking, Blocking, Hitstun and Shield Stun sections.
 * Most timings are integer frame counts, but ShieldThrowRecovery and PushBlockRecovery are floats.
 * This struct only holds the values, so the code that reads them decides their units and how the
 * paired start and end counts relate.
 */
using UnityEngine;

[System.Serializable]
public struct PlayerStats
{
    [Header("Input")]
    public bool SnapInput;
    public float HorizontalDeadZoneThreshold;

    [Header("Health")]
    public int Health;
    public int ShieldHealth;

    [Header("Movement")]
    public float DashForwardSpeed;
    public float DashBackwardsSpeed;
    public float HorizontalDeceleration;
    public int ForwardDashActiveFrames;
    public int BackDashActiveFrames;
    public int DashCooldownFrames;
    public bool ApplyChargeAttackDeceleration;
    public int horizontalAttackBoost;
    public int horizontalPartialChargeAttackBoost;
    public int horizontalChargeAttackBoost;



    [Header("Attacking")]
    public int ChargeStartFrames;
    public int ChargeCompleteFrames;
    public float ShieldThrowRecovery;

    [Header("Blocking")]
    public int BlockStartFrames;
    public int BlockEndFrames;

    [Header("Hitstun")]
    public float PushBlockRecovery;

    [Header("Shield Stun")]
    public int ShieldStunEarlyFrames;
    public int ShieldProjectileSpeed;
}
