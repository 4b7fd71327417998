using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per battle scene. Keeps a pool of inactive instances per effect type and shows them on
/// request, reusing the oldest one when every instance is showing.
/// </summary>
public class VFXManager : MonoBehaviour
{
    public static VFXManager Instance { get; private set; }

    [SerializeField] private HitVFXConfig config;

    /// <summary>
    /// Each list runs from the instance shown longest ago to the one shown last.
    /// </summary>
    private Dictionary<VFXType, List<GameObject>> pools = new Dictionary<VFXType, List<GameObject>>();

    private void Awake()
    {
        Instance = this;

        if (config == null)
            return;

        foreach (VFXType type in System.Enum.GetValues(typeof(VFXType)))
        {
            GameObject prefab = GetPrefab(type);
            // A type without a prefab gets no pool, so it spawns nothing.
            if (prefab == null)
                continue;

            List<GameObject> pool = new List<GameObject>();
            for (int i = 0; i < config.poolSizePerType; i++)
            {
                GameObject instance = Instantiate(prefab, transform);
                instance.SetActive(false);
                pool.Add(instance);
            }
            pools[type] = pool;
        }
    }

    private void OnDestroy()
    {
        // Callers use Instance?., which does not see a destroyed manager as null.
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Shows the first instance not showing, or the one shown longest ago when all are, at the
    /// position; a reused instance is restarted.
    /// </summary>
    public void SpawnEffect(VFXType type, Vector3 position)
    {
        if (!pools.TryGetValue(type, out List<GameObject> pool) || pool.Count == 0)
            return;

        int index = pool.FindIndex(vfx => !vfx.activeSelf);
        if (index < 0)
            index = 0;

        GameObject instance = pool[index];
        pool.RemoveAt(index);
        pool.Add(instance);

        instance.SetActive(false);
        instance.transform.position = position;
        instance.SetActive(true);
    }

    private GameObject GetPrefab(VFXType type)
    {
        switch (type)
        {
            case VFXType.NormalHit: return config.normalHitVFX;
            case VFXType.PartialChargeHit: return config.partialChargeHitVFX;
            case VFXType.FullyChargedHit: return config.fullyChargedHitVFX;
            case VFXType.BlockHeld: return config.blockHeldVFX;
            case VFXType.BlockBroken: return config.blockBrokenVFX;
            case VFXType.Dash: return config.dashVFX;
            case VFXType.Shockwave: return config.shockwaveVFX;
            case VFXType.OnHit: return config.onHitVFX;
            case VFXType.HitMark: return config.hitMarkVFX;
            default: return null;
        }
    }
}
