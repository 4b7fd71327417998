/*
 * Asset, created from the PDK menu, that holds the prefab references for hit, block, dash and
 * impact effects plus a pool size. It only stores data and has no behaviour of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "HitVFXConfig", menuName = "PDK/Hit VFX Config")]
public class HitVFXConfig : ScriptableObject
{
    [Header("Hit Effects")]
    [Tooltip("Spawned on the target when a normal attack lands")]
    public GameObject normalHitVFX;
    [Tooltip("Spawned on the target when a partial-charge attack lands")]
    public GameObject partialChargeHitVFX;
    [Tooltip("Spawned on the target when a fully-charged attack lands")]
    public GameObject fullyChargedHitVFX;

    [Header("Block Effects")]
    [Tooltip("Spawned when an attack is blocked and the shield holds")]
    public GameObject blockHeldVFX;
    [Tooltip("Spawned when the shield is thrown out / push-blocked")]
    public GameObject blockBrokenVFX;

    [Header("Dash Effect")]
    [Tooltip("Spawned at the player's feet when a dash begins")]
    public GameObject dashVFX;

    /// <summary>
    /// Any of these fields may stay unassigned in the asset; nothing here requires a prefab to be
    /// set.
    /// </summary>
    [Header("New Hit Effects")]
    [Tooltip("Shockwave ring that expands outward from the hit character (renders BEHIND characters)")]
    public GameObject shockwaveVFX;
    [Tooltip("Bright energy flash at the point of impact (renders IN FRONT of characters)")]
    public GameObject onHitVFX;
    [Tooltip("Impact slash/marks on the character that was hit (renders IN FRONT of characters)")]
    public GameObject hitMarkVFX;

    [Header("Pool Settings")]
    [Tooltip("How many instances of each VFX to pre-warm in the pool")]
    [Min(1)]
    public int poolSizePerType = 4;
}
