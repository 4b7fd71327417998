/// <summary>
/// Order matters for any serialized or integer-compared value; append new states at the end.
/// </summary>
public enum PlayerState
{
    Idle, // Nothing
    Dashing, // Dashing
    Blocking, // Shield
    Hitstun, // Hit
    ShieldStun, // Block through a charge move
    ShieldThrow, // Release a block as an attack 
    Parry, // Block during attack startup
    AttackStartup, // Start the attack (don't need buttom held)
    AttackCharging, // We're still holding attack, charge
    AttackActive, // Are the hitboxes out
    AttackRecovery, // Attack is done for a bit
    ReceivePushBlock, // Player hit block
}
