using UnityEngine;

/// <summary>
/// The fighter's body: player index, shield and health counts, the Rigidbody2D, the Animator and
/// the move sounds. PlayerStateMachine decides, this carries it out.
/// </summary>
public class PlayerController : MonoBehaviour
{
    [SerializeField] private PlayerStats stats;

    [Header("References")]
    public ShieldSpawner shieldSpawner;
    /// <summary>
    /// Shown while the shield is empty.
    /// </summary>
    public GameObject burnoutVisual;

    [Header("Sounds")]
    [SerializeField] private AudioClip dashSound;
    [SerializeField] private AudioClip sword1Sound;
    [SerializeField] private AudioClip sword2Sound;
    [SerializeField] private AudioClip chargeStartSound;
    [SerializeField] private AudioClip chargeFinishSound;
    [SerializeField] private AudioClip hitSound;
    [SerializeField] private AudioClip blockSound;
    [SerializeField] private AudioClip parrySound;
    [SerializeField] private AudioClip shieldBreakSoundWeak;
    [SerializeField] private AudioClip shieldBreakSoundStrong;

    private PlayerStateMachine stateMachine;
    private Rigidbody2D rb;
    private Animator animator;

    private int playerIndex;
    private int shield;
    private int health;
    private bool wasInHitstun;

    private void Awake()
    {
        stateMachine = GetComponent<PlayerStateMachine>();
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        if (shieldSpawner == null)
            shieldSpawner = GetComponentInChildren<ShieldSpawner>();

        // Fighters are spawned one after the other, so the first one finds no player 1 and takes
        // 1, and the second finds it and takes 2: the order PlayerSpawner numbers them in.
        playerIndex = 1;
        foreach (PlayerController other in FindObjectsByType<PlayerController>(FindObjectsSortMode.None))
        {
            if (other != this && other.playerIndex == 1)
                playerIndex = 2;
        }

        // Full from Awake, so PlayerUISpawner spawns one pip per shield point at Start.
        SetPlayerShield();
        SetPlayerHealth();
    }

    private void Update()
    {
        if (stateMachine == null)
            return;

        PlayerState state = stateMachine.CurrentState;

        // Health only drops on the way into hitstun, so SetPlayerHealth can refill it while the
        // fighter is still stunned.
        bool inHitstun = state == PlayerState.Hitstun;
        if (inHitstun && !wasInHitstun)
            health = 0;
        wasInHitstun = inHitstun;

        if (animator == null)
            return;

        // Movement relative to facing: 1 forward, -1 back, 0 still.
        float facing = transform.eulerAngles.y == 0 ? 1f : -1f;
        float forwardSpeed = rb != null ? rb.linearVelocityX * facing : 0f;
        int moveDirection = forwardSpeed > 0.01f ? 1 : (forwardSpeed < -0.01f ? -1 : 0);

        animator.SetBool("IsDashing", state == PlayerState.Dashing);
        animator.SetInteger("MoveDirection", moveDirection);
        animator.SetBool("IsAttacking", state == PlayerState.AttackStartup || state == PlayerState.AttackCharging
            || state == PlayerState.AttackActive || state == PlayerState.AttackRecovery);
        animator.SetBool("IsCharging", stateMachine.IsCharging);
        animator.SetBool("AttackFullyCharged", stateMachine.AttackFullyCharged);
        animator.SetBool("IsBlocking", state == PlayerState.Blocking);
        animator.SetBool("IsPushBlocking", stateMachine.IsPushBlocking);
        animator.SetBool("InHitstun", inHitstun);
        animator.SetBool("InSelfHitstun", state == PlayerState.ReceivePushBlock);
    }

    public int GetPlayerIndex()
    {
        return playerIndex;
    }

    public int GetPlayerShield()
    {
        return shield;
    }

    public void SetPlayerShield()
    {
        shield = stats.ShieldHealth;
        UpdateBurnout();
    }

    public void DecreaseShield()
    {
        shield = Mathf.Clamp(shield - 1, 0, stats.ShieldHealth);
        UpdateBurnout();
    }

    public void IncreaseShield()
    {
        shield = Mathf.Clamp(shield + 1, 0, stats.ShieldHealth);
        UpdateBurnout();
    }

    private void UpdateBurnout()
    {
        if (burnoutVisual != null)
            burnoutVisual.SetActive(shield == 0);
    }

    public int GetPlayerHealth()
    {
        return health;
    }

    public void SetPlayerHealth()
    {
        health = stats.Health;
    }

    /// <summary>
    /// A deceleration of 0 sets the x velocity at once; otherwise it moves toward target by
    /// deceleration per call, e.g. 10 toward 0 at 3 gives 7, 4, 1, 0.
    /// </summary>
    public void SetVelocityX(float target, float deceleration)
    {
        if (deceleration == 0)
            rb.linearVelocityX = target;
        else
            rb.linearVelocityX = Mathf.MoveTowards(rb.linearVelocityX, target, deceleration);
    }

    public void StopMovementSpeed()
    {
        rb.linearVelocity = Vector2.zero;
    }

    public void SetAnimatorSpeed(float speed)
    {
        if (animator != null)
            animator.speed = speed;
    }

    public void PlayAnimationDirect(string state, float normalizedTime)
    {
        if (animator != null)
            animator.Play(state, 0, normalizedTime);
    }

    public void PlayDashSount()
    {
        soundManager.playSfx(dashSound);
    }

    public void PlaySword1Sound()
    {
        soundManager.playSfx(sword1Sound);
    }

    public void PlaySword2Sound()
    {
        soundManager.playSfx(sword2Sound);
    }

    public void PlayChargeStartSound()
    {
        soundManager.playSfx(chargeStartSound);
    }

    public void PlayChargeFinishSound()
    {
        soundManager.playSfx(chargeFinishSound);
    }

    public void PlayHitSound()
    {
        soundManager.playSfx(hitSound);
    }

    public void PlayBlockSound()
    {
        soundManager.playSfx(blockSound);
    }

    public void PlayParrySound()
    {
        soundManager.playSfx(parrySound);
    }

    public void PlayShieldBreakSoundWeak()
    {
        soundManager.playSfx(shieldBreakSoundWeak);
    }

    public void PlayShieldBreakSoundStrong()
    {
        soundManager.playSfx(shieldBreakSoundStrong);
    }
}
