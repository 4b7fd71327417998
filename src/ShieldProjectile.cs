/*
 * Moves a thrown shield and times its removal. Launch sets the X velocity and a despawn tick
 * despawnDurationFrames ahead. ProcessTick, run on each GameTimer tick, forwards the tick to the
 * child ShieldProjectileHitsript and despawns the shield once launched and past that tick. Despawn
 * raises OnDespawn before destroying the object, so listeners can drop their references first.
 */
using UnityEngine;

public class ShieldProjectile : MonoBehaviour
{
    [Header("Despawn Settings")]
    [SerializeField] private int despawnDurationFrames = 40;
    private float moveSpeed;
    private int direction;
    private bool isLaunched = false;
    private ShieldProjectileHitsript hitscript;
    protected Rigidbody2D rb;
    private int despawnTick = 0;
    public event System.Action OnDespawn;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        hitscript = GetComponentInChildren<ShieldProjectileHitsript>();
    }

    private void OnEnable()
    {
        if (GameTimer.Instance != null)
            GameTimer.Instance.OnTick += ProcessTick;
    }

    private void OnDisable()
    {
        if (GameTimer.Instance != null)
            GameTimer.Instance.OnTick -= ProcessTick;
    }

    private void ProcessTick(int currentTick)
    {
        if (hitscript != null)
        {
            hitscript.ProcessProjectileTick(currentTick);
        }
        // A projectile that was never launched never times out.
        if (isLaunched && currentTick >= despawnTick)
        {
            Despawn();
        }
    }

    //Re done, essentially the shield launcher should destorty itself after X Amount of GameTicks passed, 
    // put it to 40 for more responisve feel of the 'catch'
    public void Launch(int speed)
    {
        isLaunched = true;
        rb.linearVelocityX = speed;
        if (GameTimer.Instance != null)
        {
            // With 40 frames, a launch at tick 100 despawns at tick 140.
            despawnTick = GameTimer.Instance.CurrentTick + despawnDurationFrames;
        }
    }

    public void Despawn()
    {
        OnDespawn?.Invoke();
        Destroy(gameObject);
    }
}
