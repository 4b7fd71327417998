/*
 * Gives a thrown shield both an attack role and a target role. Initialize stores the hit data, the
 * owner and an armor end tick. OnTriggerEnter2D applies that data to a damageable on the enemy
 * layer, and ReceiveHit decides whether an incoming hit destroys the shield, is absorbed or is
 * ignored. ShieldProjectile calls ProcessProjectileTick each tick to drop the armor, and Despawn
 * goes through ShieldProjectile so its OnDespawn listeners are told.
 */
using UnityEngine;

public class ShieldProjectileHitsript : MonoBehaviour, IDamageable
{
    [Header("Internal References")]
    public GameObject hitboxObject;
    public GameObject hurtboxObject;
    [Header("Combat Settings")]
    public int armoredFrames = 15;
    private int _playerID;
    private HitboxData _data;
    private bool _isDespawning;
    private ShieldProjectile _movement;
    private Rigidbody2D _rb;
    private PlayerStateMachine _ownerStateMachine;
    private int armoredEndTick = 0;

    private bool isArmored = false;

    public void Initialize(HitboxData data, int playerID, PlayerStateMachine owner)
    {
        _data = data;
        _playerID = playerID;
        _isDespawning = false;
        _ownerStateMachine = owner;
        _rb = GetComponent<Rigidbody2D>();
        _movement = GetComponentInParent<ShieldProjectile>();
        isArmored = true;
        if (GameTimer.Instance != null)
        {
            armoredEndTick = GameTimer.Instance.CurrentTick + armoredFrames;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Nothing is hit before Initialize runs or after despawn has begun.
        if (_data == null || _isDespawning)
            return;

        int enemyPlayerLayer = _playerID == 1 ? 13 : 10;
        if (other.gameObject.layer != enemyPlayerLayer)
            return;

        IDamageable damageable = other.GetComponentInParent<IDamageable>();
        // Passes for any damageable that is not a PlayerStateMachine, or for one whose PlayerID
        // differs from the hit's OwnerID.
        if (damageable != null && (damageable is not PlayerStateMachine triggeredSM || triggeredSM.PlayerID != _data.OwnerID))
        {
            // When two shields meet, this one passes its own data to the other's ReceiveHit and
            // then despawns itself.
            if (damageable is ShieldProjectileHitsript)
            {
                damageable.ReceiveHit(_data);
                Despawn();
            }
            else {
                // A player hit stops the shield and removes its armor but does not despawn it; the
                // shield stays until its timeout or a later hit.
                _rb.linearVelocityX = 0;
                damageable.ReceiveHit(_data);
                isArmored = false;
            }
        }
    }

    public void ReceiveHit(HitboxData hitboxData)
    {
        if (_isDespawning)
            return;

        if (hitboxData.OwnerID == _playerID)
            return;

        if (hitboxData.Type == HitboxType.ShieldThrow)
        {
            Despawn();
            return;
        }
        
        // While armored, only charged hits with HitboxID above 0 break the shield. Other hits are
        // absorbed, and their PartID is registered on the thrower so the same part is ignored if
        // it reaches that player.
        if (isArmored)
        {
            if (hitboxData.Type == HitboxType.Charged)
            {
                if (hitboxData.HitboxID > 0)
                {
                    hitboxData.OnHitSomething?.Invoke(hitboxData);
                    Despawn();
                }
            }
            else
            {
                if (_ownerStateMachine != null)
                {
                    _ownerStateMachine.AddToHitRegistry(hitboxData.PartID);
                }
            }
        }
        else
        {
            // Once unarmored, any hit with HitboxID above 0 breaks the shield.
            if (hitboxData.HitboxID > 0)
            {
                hitboxData.OnHitSomething?.Invoke(hitboxData);
                Despawn();
            }
        }
    }
    public void Despawn()
    {
        // The flag makes repeated calls, from trigger and hit paths alike, remove the shield only
        // once.
        if (_isDespawning)
            return;

        _isDespawning = true;

        if (_movement != null)
        {
            _movement.Despawn();
        }
        else
        {
            Destroy(transform.root.gameObject);
        }
    }
    public void ProcessProjectileTick(int currentTick)
    {
        if (isArmored && currentTick >= armoredEndTick)
        {
            isArmored = false;
        }
    }
}
