/*
 * Runs one fighter's combat logic on fixed game ticks. ProcessTick, subscribed to
 * GameTimer.OnTick, counts down hitlag, resolves queued hits, then calls the handler for
 * CurrentState. Hits arrive through ReceiveHit into a queue, and HandlePendingHits turns the first
 * unregistered one into a parry, shield stun, push-block stun or hitstun. ChangeState is the one
 * transition point: it stamps stateStartTick, which TicksInState counts from, runs exit cleanup
 * for the old state and entry effects for the new one. Nothing in this class leaves Hitstun, so
 * that exit relies on outside ChangeState or ForceResetRound calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

// This stands for the Finite State Machine of the player stuff, essentially all game logic runs through here to make the entire game usable
[RequireComponent(typeof(PlayerInputHandler))]
public class PlayerStateMachine : MonoBehaviour, IDamageable
{
    [SerializeField] private PlayerStats stats;
    [SerializeField] PlayerController controller;

    private PlayerInputHandler input;

    /// <summary>
    /// PartIDs already resolved against this player. A queued hit whose PartID is here is skipped,
    /// so one hitbox part lands at most once until the set is cleared.
    /// </summary>
    private HashSet<int> hitRegistry = new HashSet<int>();
    /// <summary>
    /// Tick at which hitRegistry empties. Each new registration moves it to the current tick plus
    /// HIT_REGISTRY_CLEAR_TICKS, so the set clears 30 ticks after the latest entry, not the first.
    /// </summary>
    private int hitRegistryClearTick = 0;
    private const int HIT_REGISTRY_CLEAR_TICKS = 30;

    /// <summary>
    /// Hits reported since the last resolved tick. It is emptied every time it is checked, and only
    /// the first entry not in hitRegistry is ever acted on.
    /// </summary>
    private List<HitboxData> pendingHits = new List<HitboxData>();

    public PlayerState CurrentState { get; private set; }
    /// <summary>
    /// Falls back to 0 when no PlayerController is set.
    /// </summary>
    public int PlayerID => controller != null ? controller.GetPlayerIndex() : 0;
    /// <summary>
    /// Hitlag ticks push stateStartTick forward, so this counts only unfrozen ticks: entering at
    /// tick 100 and spending 4 ticks in hitlag gives 6 at tick 110. It is 0 without a GameTimer.
    /// </summary>
    public int TicksInState => GameTimer.Instance != null ? GameTimer.Instance.CurrentTick - stateStartTick : 0;

    /// <summary>
    /// Set when leaving Dashing; CheckDashInput refuses a new dash while the current tick is below
    /// it.
    /// </summary>
    private int dashCooldownEndTick = 0;
    private int stateStartTick = 0;

    private bool lastHitWasCharged = false;

    /// <summary>
    /// AttackSwingFrames is the length of AttackActive in ticks: a swing starting at tick 50 sets
    /// attackExitTick to 78, and each hitlag tick in between adds one more.
    /// </summary>
    [Header("Attack Frame Data")]
    public int AttackSwingFrames = 28;

    public bool IsCharging { get; private set; } = false;
    public bool IsSwinging { get; private set; } = false;
    public bool AttackFullyCharged { get; private set; } = false;
    public bool AttackCommitted { get; private set; } = false;
    /// <summary>
    /// Becomes true only after Blocking has lasted stats.BlockStartFrames with shield left, and is
    /// cleared on release or on leaving Blocking; TriggerPushBlock requires it.
    /// </summary>
    public bool IsShieldActive { get; private set; } = false;

    public bool IsPushBlocking { get; private set; } = false;
    /// <summary>
    /// Minimum ticks in AttackStartup before the handler decides between block cancel, charging and
    /// a plain swing.
    /// </summary>
    public int atkStartupFrames = 6;
    private int chargeAttackStartTick = 0;
    private int attackStartTick = 0;
    private int attackExitTick = 0;
    /// <summary>
    /// While above zero, ProcessTick only counts it down and returns, so no hits, inputs or state
    /// timers advance.
    /// </summary>
    private int hitlagTicksRemaining = 0;
    /// <summary>
    /// Set by hit resolution and applied as X velocity when Hitstun is entered;
    /// GetKnockbackVelocity exposes it.
    /// </summary>
    private float pendingKnockbackVelocity = 0f;

    //Block state
    private int blockReleaseTick = 0;

    /// <summary>
    /// Set once block is let go. From then on the state exits after stats.BlockEndFrames, even if
    /// block is held again.
    /// </summary>
    private bool releasingBlock = false;

    //Shield Handler stuff
    private int shieldStunDurationFrames = 0;

    [Header("Parry Settings")]
    public int parryWindowTicks = 10;

    public int parryLockoutTicks = 24;
    /// <summary>
    /// Starts at -100 so no early hit falls inside a parry window before the first guard press.
    /// </summary>
    private int lastGuardPressTick = -100;
    /// <summary>
    /// A fresh guard press only restamps lastGuardPressTick once this tick is reached. A press at
    /// 50 gives a parry window up to 60 and a lockout to 74, so a press at 70 enters Blocking with
    /// no new window.
    /// </summary>
    private int parryLockoutEndTick = -100;
    /// <summary>
    /// Applied as X velocity when ShieldStun is entered.
    /// </summary>
    private float pendingShieldPushbackVelocity = 0f;

    //Shield throwing
    private int recieveShieldThrowFrames = 0;

    /// <summary>
    /// Applied as X velocity when ReceivePushBlock is entered.
    /// </summary>
    private float pendingShieldThrowVelocity = 0f;
    /// <summary>
    /// Tick at which IsPushBlocking ends, 12 ticks after TriggerPushBlock.
    /// </summary>
    private int pushBlockEndTick = 0;
    /// <summary>
    /// Set by CheckDashInput to the forward or back dash length just before entering Dashing.
    /// </summary>
    private int dashDurationFrames = 0;
    /// <summary>
    /// Signed move input saved by CheckDashInput; the Dashing entry uses its sign for direction and
    /// scales the dash speed by it.
    /// </summary>
    private float storedMoveAmount = 0f;
    private float ChargeDecerlerationAmount = 0f;
    /// <summary>
    /// Non-null from a successful throw until the projectile's OnDespawn fires or the round resets.
    /// While it is set, CheckBlockInput refuses to block.
    /// </summary>
    private ShieldProjectile activeShieldProjectile;

    //Sounds
    private voiceLinePLayer voiceLine;

    private void Awake()
    {
        // voiceLine is optional; every use below checks it for null.
        TryGetComponent<voiceLinePLayer>(out voiceLine);
        input = GetComponent<PlayerInputHandler>();
        if (controller == null)
            controller = GetComponent<PlayerController>();
    }

    private void OnEnable()
    {
        // ProcessTick only runs if GameTimer.Instance exists when this component is enabled.
        if (GameTimer.Instance != null)
            GameTimer.Instance.OnTick += ProcessTick;
    }

    private void OnDisable()
    {
        if (GameTimer.Instance != null)
            GameTimer.Instance.OnTick -= ProcessTick;
    }

    // This essentially acts as the bosst main update function and runs every frame, essentially what state you are in in the state machine dictates what to do in the fixed frame
    private void ProcessTick(int currentTick)
    {
        // once the clear tick has passed the players remembered hits are cleared from memory, this helps the 'I-Frame' system on snapping back from lag to a further state,
        // needed since this this entire game logic based in the code and no inbetween animations (to not waste time on animations for these short fighting games)
        if (hitRegistry.Count > 0 && currentTick >= hitRegistryClearTick)
        {
            hitRegistry.Clear();
        }

        //hitlag counter, being in hitlag means the players cannot do any inputs to not feel spammy on hits, this also essentially buys time for the hitter to impact xD
        if (hitlagTicksRemaining > 0)
        {
            hitlagTicksRemaining--;
            // Moving the state start and attack exit forward one tick per frozen tick keeps
            // durations paused during hitlag: a 28-tick swing interrupted by 5 ticks of hitlag
            // ends 33 ticks after it began.
            stateStartTick++;

            if (CurrentState == PlayerState.AttackActive)
                attackExitTick++;

            return;
        }


        // Undoes the animator freeze set by ApplyHitstop once hitlag is over. It runs on every
        // unfrozen tick.
        controller.SetAnimatorSpeed(1);

        // Hits resolve before the state handler. A hit that changes state is therefore followed in
        // the same tick by the new state's handler, even though the hit has just set fresh hitlag.
        HandlePendingHits();
        HandlePushBlockTimer(currentTick);

        // States without a case here get no per-tick logic.
        switch (CurrentState)
        {
            case PlayerState.Idle:
                HandleIdleLogic(currentTick);
                break;
            case PlayerState.Dashing:
                HandleDashingLogic(currentTick);
                break;
            case PlayerState.AttackStartup:
                HandleAttackStartupLogic(currentTick);
                break;
            case PlayerState.AttackCharging:
                HandleChargeAttackLogic(currentTick);
                break;
            case PlayerState.AttackActive:
                HandleAttackActiveLogic(currentTick);
                break;
            case PlayerState.AttackRecovery:
                HandleAttackRecoveryLogic(currentTick);
                break;
            case PlayerState.Hitstun:
                HandleHitstunLogic(currentTick);
                break;
            case PlayerState.ShieldStun:
                HandleShieldStunLogic(currentTick);
                break;
            case PlayerState.ShieldThrow:
                HandleShieldThrowLogic(currentTick);
                break;
            case PlayerState.Blocking:
                HandleBlockingLogic(currentTick);
                break;
            case PlayerState.ReceivePushBlock:
                HandleReceivePushBlock(currentTick);
                break;
            case PlayerState.Parry:
                HandleParryLogic(currentTick);
                break;
        }
    }

    //This function runs every attempt to change the current state of the state machine rather it be changed or not
    public void ChangeState(PlayerState newState)
    {
        // Re-entering the current state does nothing: entry effects do not repeat and
        // stateStartTick is not reset, so TicksInState keeps counting.
        if (CurrentState == newState)
            return;

        PlayerState previousState = CurrentState;
        int currentTick = GameTimer.Instance != null ? GameTimer.Instance.CurrentTick : 0;

        // Leaving a dash for any state starts the cooldown: with DashCooldownFrames 10, a dash
        // ending at tick 300 blocks new dashes until tick 310.
        if (CurrentState == PlayerState.Dashing)
            dashCooldownEndTick = currentTick + stats.DashCooldownFrames;

        // Exit cleanup runs while CurrentState still holds the old state.
        switch (CurrentState)
        {
            case PlayerState.Blocking:
                ResetBlockState();
                break;

            // Attack flags survive AttackStartup, AttackCharging and AttackActive. They are only
            // cleared when AttackRecovery ends, or by the explicit resets on block cancel and
            // round reset.
            case PlayerState.AttackRecovery:
                ResetAttackState();
                break;
        }


        CurrentState = newState;
        stateStartTick = currentTick;

        switch (CurrentState)
        {
            case PlayerState.AttackStartup:
                attackStartTick = currentTick;
                break;

            // Entering Blocking always starts with the shield down; HandleBlockingLogic raises it
            // after BlockStartFrames.
            case PlayerState.Blocking:
                IsShieldActive = false;
                releasingBlock = false;
                // Only returns from Parry or ShieldStun replay the Block animation, passing 0.99
                // to PlayAnimationDirect.
                if (previousState == PlayerState.Parry || previousState == PlayerState.ShieldStun)
                {
                    controller.PlayAnimationDirect("Block", .99f);
                }
                break;
            case PlayerState.Idle:
                controller.SetVelocityX(0, stats.HorizontalDeceleration);
                break;

            case PlayerState.Dashing:
                // Facing is +1 when the Y rotation is exactly 0 and -1 otherwise, and input with
                // the same sign as facing is a forward dash. Facing -1 with input -1 gives a
                // product of 1, so the velocity is -1 times DashForwardSpeed.
                float moveSpeedMultiplier = storedMoveAmount * (transform.eulerAngles.y == 0 ? 1f : -1f) > 0 ? stats.DashForwardSpeed : stats.DashBackwardsSpeed;
                controller.SetVelocityX(storedMoveAmount * moveSpeedMultiplier, 0);

                controller.PlayDashSount();
                VFXManager.Instance?.SpawnEffect(VFXType.Dash, transform.position + Vector3.up * 0.15f);
                break;

            case PlayerState.Hitstun:
                bool isLastPoint = false;
                // isLastPoint means the opponent is on match point when this hit lands: player 2
                // is hit while player one is on match point, or player 1 while player two is. The
                // knockback is then multiplied by 4.
                if (RoundManager.Instance != null)
                {
                    isLastPoint =
                        PlayerID == 2 && RoundManager.Instance.PlayerOneOnMatchPoint ||
                       PlayerID == 1 && RoundManager.Instance.PlayerTwoOnMatchPoint;
                }
                if (isLastPoint)
                {
                    controller.SetVelocityX(pendingKnockbackVelocity * 4f, 0);
                    if (voiceLine != null)
                    {
                        voiceLine.playLine(voiceLinePLayer.lineType.onHit, "matchLose");
                    }
                }
                else
                {
                    controller.SetVelocityX(pendingKnockbackVelocity, 0);
                    if (voiceLine != null)
                    {
                        voiceLine.playLine(voiceLinePLayer.lineType.onHit, null);
                    }
                }


                // A charged hit goes straight to the Stun Loop animation and clears the flag;
                // other hits play Stun Start.
                if (lastHitWasCharged == true)
                {
                    controller.PlayAnimationDirect("Stun Loop", 0);
                    lastHitWasCharged = false;
                }
                else
                {
                    controller.PlayAnimationDirect("Stun Start", 0);
                }
                break;

            case PlayerState.ShieldStun:
                controller.SetVelocityX(pendingShieldPushbackVelocity, 0);
                break;

            case PlayerState.ShieldThrow:
                float facing = transform.eulerAngles.y == 0 ? 1f : -1f;
                // Speed falls back to 15 when the stat is 0 or less, and the sign comes from
                // facing, so facing -1 with speed 15 shoots at -15.
                int speed = stats.ShieldProjectileSpeed > 0 ? stats.ShieldProjectileSpeed : 15;
                int vel = speed * (int)facing;
                activeShieldProjectile = controller.shieldSpawner.Shoot(vel, PlayerID, stats, this);
                // The shield count drops whether or not Shoot returned a projectile.
                controller.DecreaseShield();
                if (activeShieldProjectile != null)
                {
                    // Listening for despawn is what later clears activeShieldProjectile and lets
                    // the player block again.
                    activeShieldProjectile.OnDespawn += HandleShieldDespawn;
                }
                break;

            case PlayerState.ReceivePushBlock:
                controller.SetVelocityX(pendingShieldThrowVelocity, 0);
                controller.PlayAnimationDirect("Stun Start", 0);
                break;
        }
    }

    private void HandleShieldDespawn()
    {
        // Unsubscribes before dropping the reference so the event keeps no handler pointing at
        // this player.
        if (activeShieldProjectile != null)
        {
            activeShieldProjectile.OnDespawn -= HandleShieldDespawn;
            activeShieldProjectile = null;
        }
    }
    // Function for when the projectile receives a 'hit' from an actor in the state machine
    public void ReceiveHit(HitboxData hitboxData)
    {
        // Only queued here; the hit takes effect on the next tick that is not in hitlag, through
        // HandlePendingHits.
        pendingHits.Add(hitboxData);
    }

    /// <summary>
    /// Lets another component mark a PartID as already handled so HandlePendingHits ignores it;
    /// ShieldProjectileHitsript does this for hits its armor absorbs. Each call pushes the clear
    /// tick to 30 ticks from now.
    /// </summary>
    public void AddToHitRegistry(int partID)
    {
        if (!hitRegistry.Contains(partID))
            hitRegistry.Add(partID);

        hitRegistryClearTick = (GameTimer.Instance != null ? GameTimer.Instance.CurrentTick : 0) + HIT_REGISTRY_CLEAR_TICKS;
    }

    //function running alongside the 'ProcessTick' function for when a player is hit, two players cannot hit eachother at the same fixedtick so there is an easy loser
    private void HandlePendingHits()
    {
        if (pendingHits.Count == 0)
            return;

        // Picks the first queued hit, in arrival order, whose part is not registered. Any other
        // queued hits are dropped by the Clear below, even if unregistered.
        HitboxData activeHitbox = null;
        foreach (var hit in pendingHits)
        {
            if (!hitRegistry.Contains(hit.PartID))
            {
                activeHitbox = hit;
                break;
            }
        }
        pendingHits.Clear();

        if (activeHitbox == null)
            return;

        // A hit landing during Hitstun is discarded without being registered.
        if (CurrentState == PlayerState.Hitstun)
            return;

        hitRegistry.Add(activeHitbox.PartID);

        hitRegistryClearTick = GameTimer.Instance != null ? GameTimer.Instance.CurrentTick + HIT_REGISTRY_CLEAR_TICKS : 0;

        int currentFrame = GameTimer.Instance.CurrentTick;
        // Parry does not count as guarding, so a hit during the Parry state falls through to the
        // hitstun branch unless it is a shield throw.
        bool isGuarding = CurrentState == PlayerState.Blocking || CurrentState == PlayerState.ShieldStun;
        // With lastGuardPressTick 200 and parryWindowTicks 10, guarded hits up to tick 210 count
        // as parried.
        bool isInParryWindow = isGuarding && (currentFrame - lastGuardPressTick) <= parryWindowTicks;

        bool hasShield = controller.GetPlayerShield() > 0;

        VFXType vfxToSpawn = VFXType.NormalHit;
        // Hitlag starts from the hitbox value and a parry adds 8, so HitlagFrames 6 becomes 14.
        hitlagTicksRemaining = activeHitbox.HitlagFrames;
        if (isInParryWindow && hasShield && activeHitbox.Type != HitboxType.ShieldThrow)
        {
            hitlagTicksRemaining += 8;
        }
        // ApplyHitstop sets hitlagTicksRemaining, so it is given the total, parry bonus included.
        ApplyHitstop(hitlagTicksRemaining);
        // On a parry the player gains shield and is pushed back by 40% of the hit's knockback,
        // opposite to facing: knockback 10 at facing +1 gives -4. vfxToSpawn stays NormalHit here,
        // so the hit effects below also spawn.
        if (isInParryWindow && hasShield && activeHitbox.Type != HitboxType.ShieldThrow)
        {
            controller.IncreaseShield();
            controller.PlayParrySound();
            Debug.Log("PARRY");
            float side = transform.eulerAngles.y == 0 ? 1f : -1f;
            float ratio = 0.4f;
            pendingShieldPushbackVelocity = -(activeHitbox.KnockbackAmount * ratio) * side;
            shieldStunDurationFrames = activeHitbox.ShieldStunFrames;
            ChangeState(PlayerState.Parry);
        }
        else if (activeHitbox.Type == HitboxType.ShieldThrow)
        {
            // A shield throw never causes Hitstun. A guard with shield left takes full-knockback
            // shield stun without losing shield, and anything else goes to ReceivePushBlock.
            float side = transform.eulerAngles.y == 0 ? 1f : -1f;
            
            if (isGuarding && hasShield)
            {
                pendingShieldPushbackVelocity = -activeHitbox.KnockbackAmount * side;
                shieldStunDurationFrames = activeHitbox.ShieldStunFrames;
                vfxToSpawn = VFXType.BlockHeld;
                ChangeState(PlayerState.ShieldStun);
            }
            else
            {
                pendingShieldThrowVelocity = -activeHitbox.KnockbackAmount * side;
                recieveShieldThrowFrames = activeHitbox.ShieldStunFrames;
                vfxToSpawn = VFXType.BlockBroken;
                ChangeState(PlayerState.ReceivePushBlock);
            }
        }
        else if (isGuarding && activeHitbox.Type != HitboxType.Charged && hasShield)
        {
            // Charged hits never reach this branch and go to hitstun even through a guard.
            controller.DecreaseShield();
            controller.PlayBlockSound();
            float KnockbackRatio = 0.4f;
            float side = transform.eulerAngles.y == 0 ? 1f : -1f;
            pendingShieldPushbackVelocity = -(activeHitbox.KnockbackAmount * KnockbackRatio) * side;
            shieldStunDurationFrames = activeHitbox.ShieldStunFrames;
            // Checked after DecreaseShield, so the weak break sound plays on the block that used
            // up the last shield.
            if (controller.GetPlayerShield() == 0)
            {
                controller.PlayShieldBreakSoundWeak();
            }
            vfxToSpawn = VFXType.BlockHeld;
            CinemachineDamageZoomController.Instance?.TriggerBlockZoom(-1, transform);
            ChangeState(PlayerState.ShieldStun);
        }
        else
        {
            // Charged hits push 1.5 times harder: knockback 10 becomes 15, and at facing +1 the
            // stored velocity is -15.
            float itemKnockbackAmount = activeHitbox.Type == HitboxType.Charged
            ? (activeHitbox.KnockbackAmount * 1.5f)
            : activeHitbox.KnockbackAmount;

            float side = transform.eulerAngles.y == 0 ? 1f : -1f;
            pendingKnockbackVelocity = -itemKnockbackAmount * side;
            lastHitWasCharged = activeHitbox.Type == HitboxType.Charged;
            controller.PlayHitSound();

            // A charged hit through a raised guard plays the strong break sound; the shield count
            // is not lowered here.
            if (isGuarding && hasShield && activeHitbox.Type == HitboxType.Charged)
            {
                controller.PlayShieldBreakSoundStrong();
            }

            if (activeHitbox.Type == HitboxType.Charged)
            {
                vfxToSpawn = VFXType.FullyChargedHit;
            }
            else if (activeHitbox.Type == HitboxType.PartialCharge)
            {
                vfxToSpawn = VFXType.PartialChargeHit;
            }
            else
            {
                vfxToSpawn = VFXType.NormalHit;
            }

            CinemachineDamageZoomController.Instance?.TriggerDamageZoom(-1, transform);
            ScreenShakeManager.Instance.GenerateImpulse();
            ChangeState(PlayerState.Hitstun);
        }

        // Block effects sit 0.8 above the player and hit effects 1.0; hit types also add OnHit,
        // HitMark and Shockwave effects.
        float vfxHeightOffset = (vfxToSpawn == VFXType.BlockHeld
        || vfxToSpawn == VFXType.BlockBroken) ? 0.8f : 1.0f;
        Vector3 finalSpawnLocation = transform.position + Vector3.up * vfxHeightOffset;
        VFXManager.Instance?.SpawnEffect(vfxToSpawn, finalSpawnLocation);
        if (vfxToSpawn == VFXType.NormalHit || vfxToSpawn == VFXType.PartialChargeHit
        || vfxToSpawn == VFXType.FullyChargedHit)
        {
            VFXManager.Instance?.SpawnEffect(VFXType.OnHit, finalSpawnLocation);

            VFXManager.Instance?.SpawnEffect(VFXType.HitMark,
            transform.position + Vector3.up * 0.9f);

            VFXManager.Instance?.SpawnEffect(VFXType.Shockwave,
            transform.position + Vector3.up * 0.7f);
        }
        // Reports the hit back through the hitbox's own callback once this player's outcome is
        // settled.
        activeHitbox.OnHitSomething?.Invoke(activeHitbox);
    }

    // Function for when the card hits something, they are probably very temp xD (have to admit, I totally copied my brother specifically for custom attack animation states he has added)
    public void HitSomething(HitboxData hitboxData)
    {
        hitlagTicksRemaining = hitboxData.HitlagFrames;
        ApplyHitstop(hitboxData.HitlagFrames);

        // The hitter recoils by half the knockback, away from its facing: knockback 10 at facing
        // +1 gives -5.
        float recoil = hitboxData.KnockbackAmount * 0.5f;
        float side = transform.eulerAngles.y == 0 ? 1f : -1f;
        float knockback = -recoil * side;
        controller.SetVelocityX(knockback, 0);
    }

    public bool IsInHitstop
    {
        get { return hitlagTicksRemaining > 0; }
    }

    public bool IsShieldThrown
    {
        get
        {
            return activeShieldProjectile != null;
        }
    }

    public float GetKnockbackVelocity()
    {
        return pendingKnockbackVelocity;
    }

    private void HandleIdleLogic(int currentTick)
    {
        // Attack, block and dash are tried in that order, and the first that succeeds ends the
        // tick, so only one action starts per tick. With none, the player slows to a stop.
        if (CheckAttackInput())
            return;

        if (CheckBlockInput())
            return;

        if (CheckDashInput())
            return;

        controller.SetVelocityX(0, stats.HorizontalDeceleration);
    }

    private void HandleDashingLogic(int currentTick)
    {
        // Dash speed is set once on entry. Each tick after that only decelerates toward 0 until
        // dashDurationFrames have passed.
        if (TicksInState >= dashDurationFrames)
        {
            ChangeState(PlayerState.Idle);
            return;
        }

        controller.SetVelocityX(0, stats.HorizontalDeceleration);
    }

    private void HandleAttackStartupLogic(int currentTick)
    {
        controller.SetVelocityX(0, stats.HorizontalDeceleration);

        // Once atkStartupFrames have passed, block cancels the attack, an attack held to
        // ChargeStartFrames starts charging, and a released attack swings. A button held before
        // ChargeStartFrames waits: with values 6 and 10, the state holds until its tenth tick.
        if (TicksInState >= atkStartupFrames)
        {
            if (input.BlockHeld)
            {
                ResetAttackState();
                ChangeState(PlayerState.Blocking);
            }
            else if (input.AttackHeld && (TicksInState >= stats.ChargeStartFrames))
            {
                // IsCharging is set before ChangeState because leaving AttackStartup runs no
                // cleanup. The charge timer starts on this tick.
                IsCharging = true;
                chargeAttackStartTick = currentTick;
                controller.PlayChargeStartSound();
                ChangeState(PlayerState.AttackCharging);
            }
            else if (!input.AttackHeld)
            {
                int playerFacing = transform.eulerAngles.y == 0 ? 1 : -1;
                // The player lunges forward by horizontalAttackBoost in the facing direction as
                // the swing starts.
                controller.SetVelocityX((stats.horizontalAttackBoost * playerFacing), 0);
                ExecuteAttack();

                attackExitTick = currentTick + AttackSwingFrames;
                ChangeState(PlayerState.AttackActive);
            }
        }
    }

    //creates a delayed deceleration mechanic for chargeAttacks
    private void HandleChargeAttackLogic(int currentTick)
    {
        // ApplyChargeAttackDeceleration makes the slowdown 1.5 times stronger while charging.
        ChargeDecerlerationAmount = stats.ApplyChargeAttackDeceleration ? stats.HorizontalDeceleration * 1.5f : stats.HorizontalDeceleration;
        controller.SetVelocityX(0, ChargeDecerlerationAmount);

        if (input.AttackHeld)
        {
            if (input.BlockHeld)
            {
                ResetAttackState();
                ChangeState(PlayerState.Blocking);
            }
            else if (IsCharging && (currentTick - chargeAttackStartTick) >= stats.ChargeCompleteFrames && !AttackFullyCharged)
            {
                // Full charge is measured from chargeAttackStartTick, which hitlag does not shift.
                // Frozen ticks therefore count toward full charge but not toward the 180-tick
                // limit below.
                AttackFullyCharged = true;
                controller.PlayChargeFinishSound();
            }
        }
        else
        {
            int playerFacing = transform.eulerAngles.y == 0 ? 1 : -1;
            // On release the player lunges with the full or partial charge boost, then swings.
            if (AttackFullyCharged == true)
            {
                controller.SetVelocityX((stats.horizontalChargeAttackBoost * playerFacing), 0);
            }
            else
            {
                controller.SetVelocityX((stats.horizontalPartialChargeAttackBoost * playerFacing), 0);
            }
            ExecuteAttack();
            attackExitTick = currentTick + AttackSwingFrames;
            ChangeState(PlayerState.AttackActive);
        }

        //just a instakill timer in case the player accidentally is screwed by the system (probably not needed tho, given forced reset)
        if (TicksInState > 180)
        {
            // If the release or block branch already changed state this tick, TicksInState is back
            // to 0, so this cannot fire a second attack.
            int playerFacing = transform.eulerAngles.y == 0 ? 1 : -1;
            if (AttackFullyCharged == true)
            {
                controller.SetVelocityX((stats.horizontalChargeAttackBoost * playerFacing), 0);
            }
            else
            {
                controller.SetVelocityX((stats.horizontalPartialChargeAttackBoost * playerFacing), 0);
            }
            ExecuteAttack();
            attackExitTick = currentTick + AttackSwingFrames;
            ChangeState(PlayerState.AttackActive);
        }

    }

    private void HandleAttackActiveLogic(int currentTick)
    {
        controller.SetVelocityX(0, stats.HorizontalDeceleration);

        // attackExitTick was set when the swing began and is moved later by hitlag.
        if (currentTick >= attackExitTick)
        {
            ChangeState(PlayerState.AttackRecovery);
        }
    }

    private void HandleAttackRecoveryLogic(int currentTick)
    {
        controller.SetVelocityX(0, stats.HorizontalDeceleration);

        // Recovery lasts a fixed 3 ticks; leaving it runs ResetAttackState inside ChangeState.
        if (TicksInState >= 3)
        {
            ChangeState(PlayerState.Idle);
        }
    }

    private void HandleBlockingLogic(int currentTick)
    {
        controller.SetVelocityX(0, stats.HorizontalDeceleration * 2f);

        // An attack press while holding block throws the shield if any is left.
        if (input.ConsumeInput(InputActionType.Attack) && controller.GetPlayerShield() > 0)
        {
            ChangeState(PlayerState.ShieldThrow);
            return;
        }

        // The shield only comes up after BlockStartFrames and only with shield left; once the
        // block is being released it stays down.
        if (!IsShieldActive && !releasingBlock && TicksInState >= stats.BlockStartFrames)
        {
            if (controller.GetPlayerShield() > 0)
            {
                IsShieldActive = true;
            }
        }

        // Letting go starts the release timer: with BlockEndFrames 4 and a release at tick 120,
        // Idle follows at tick 124.
        if (!input.BlockHeld && !releasingBlock)
        {
            releasingBlock = true;
            blockReleaseTick = currentTick;
            IsShieldActive = false;
        }

        if (releasingBlock && (currentTick - blockReleaseTick) >= stats.BlockEndFrames)
        {
            ChangeState(PlayerState.Idle);
        }
    }

    private void HandleHitstunLogic(int currentTick)
    {
        // Only decelerates; this handler never leaves Hitstun.
        controller.SetVelocityX(0, stats.HorizontalDeceleration);
    }

    private void HandleShieldStunLogic(int currentTick)
    {
        controller.SetVelocityX(0, stats.HorizontalDeceleration);

        // shieldStunDurationFrames comes from the hit that caused the stun. Afterward, block
        // resumes if it is still held.
        if (TicksInState >= shieldStunDurationFrames)
        {
            if (input.BlockHeld)
            {
                ChangeState(PlayerState.Blocking);
            }
            else
            {
                ChangeState(PlayerState.Idle);
            }
        }
    }

    private void HandleShieldThrowLogic(int currentTick)
    {
        controller.SetVelocityX(0, stats.HorizontalDeceleration * 2f);

        // ShieldThrow lasts stats.ShieldThrowRecovery ticks and always returns to Idle.
        if (TicksInState >= stats.ShieldThrowRecovery)
        {
            ChangeState(PlayerState.Idle);
        }
    }

    private void HandleReceivePushBlock(int currentTick)
    {
        controller.SetVelocityX(0, stats.HorizontalDeceleration * 2f);

        // The length comes from stats.PushBlockRecovery rather than from the hit.
        if (TicksInState >= stats.PushBlockRecovery)
        {
            if (input.BlockHeld)
            {
                ChangeState(PlayerState.Blocking);
            }
            else
            {
                ChangeState(PlayerState.Idle);
            }
        }
    }

    private void HandleParryLogic(int currentTick)
    {
        controller.SetVelocityX(0, stats.HorizontalDeceleration * 2f);

        // Parry lasts a fixed 15 ticks before returning to Blocking or Idle.
        if (TicksInState >= 15)
        {
            if (input.BlockHeld)
            {
                ChangeState(PlayerState.Blocking);
            }
            else
            {
                ChangeState(PlayerState.Idle);
            }
        }
    }

    // This functions runs whenever their is an attempted attack, it just tests if the system (playerstate) is in the right state for it
    private bool CheckAttackInput()
    {
        if (input.ConsumeInput(InputActionType.Attack))
        {
            ChangeState(PlayerState.AttackStartup);
            return true;
        }
        return false;
    }

    // Similar to attack function, essentially checks if the attemted action is wise (if the player can perform the action)
    private bool CheckBlockInput()
    {
        // While a thrown shield is out, block input is not consumed and Blocking cannot be entered
        // from Idle.
        if (IsShieldThrown)
        {
            return false;
        }
        if (input.ConsumeInput(InputActionType.Block))
        {
            int currentFrame = GameTimer.Instance.CurrentTick;

            // Only a fresh press outside the lockout opens a parry window. Holding block without a
            // fresh press enters Blocking with no window.
            if (currentFrame >= parryLockoutEndTick)
            {
                lastGuardPressTick = currentFrame;
                parryLockoutEndTick = currentFrame + parryLockoutTicks;
            }

            ChangeState(PlayerState.Blocking);
            return true;
        }
        else if (input.BlockHeld)
        {
            ChangeState(PlayerState.Blocking);
            return true;
        }

        return false;
    }

    //Similar to the attack and block function, a function called in the idle state to then determine if dashing should be the action or not (such of inputs are configured later onwards)
    private bool CheckDashInput()
    {
        // No dash while the cooldown from the last dash exit is running.
        if (GameTimer.Instance != null && GameTimer.Instance.CurrentTick < dashCooldownEndTick)
            return false;

        // MoveDown also allows a dash when input is inside the dead zone; without SnapInput, the
        // stored amount can then be small or 0.
        if (input.MoveDown || Mathf.Abs(input.MoveInput) > stats.HorizontalDeadZoneThreshold)
        {
            float finalMoveAmount = input.MoveInput;
            if (stats.SnapInput)
            {
                // SnapInput turns any input past the dead zone into ±1: with threshold 0.2, input
                // -0.5 gives -1, while input 0.1 cancels the dash.
                finalMoveAmount = Mathf.Abs(finalMoveAmount) < stats.HorizontalDeadZoneThreshold
                ? 0f
                : Mathf.Sign(finalMoveAmount);
                if (finalMoveAmount == 0f)
                    return false;
            }
            storedMoveAmount = finalMoveAmount;
            // Input toward the facing side counts as forward and uses the forward dash frames;
            // input away from it uses the back dash frames.
            dashDurationFrames = finalMoveAmount * (transform.eulerAngles.y == 0 ? 1f : -1f) > 0 ? stats.ForwardDashActiveFrames : stats.BackDashActiveFrames;
            ChangeState(PlayerState.Dashing);
            return true;
        }
        return false;
    }

    // Essentially resets all the custom states of a player back to idle, being the one thats needed when either the round is reset or the IFrame asking for
    // an unexpected attack (This is to not have a player stuck in charge when the round ends, which leeds to the pervious round attacks to be executed on a fresh re-round rest :skull:)
    public void ForceResetRound()
    {
        print("ROUND END?");
        // Hitlag is cleared first so the next tick runs normally instead of counting down a frozen
        // hit.
        hitlagTicksRemaining = 0;
        hitRegistry.Clear();
        pendingHits.Clear();
        if (activeShieldProjectile != null)
        {
            // Unsubscribed before Destroy so the projectile's event keeps nothing from this
            // player.
            activeShieldProjectile.OnDespawn -= HandleShieldDespawn;
            Destroy(activeShieldProjectile.gameObject);
            activeShieldProjectile = null;
        }

        controller.SetAnimatorSpeed(1);
        controller.SetVelocityX(0, 0);
        controller.SetPlayerShield();
        // A swing or charge cut off by the round end leaves no charge behind.
        ResetAttackState();
        if (controller.burnoutVisual != null)
        {
            controller.burnoutVisual.SetActive(false);
        }
        // ChangeState(Idle) does nothing when the player is already Idle, so the Idle animation is
        // played explicitly. The dash cooldown is cleared after it because leaving Dashing inside
        // ChangeState would set a new one.
        ChangeState(PlayerState.Idle);
        dashCooldownEndTick = 0;
        controller.PlayAnimationDirect("Idle", 0);
    }

    //function called on hitting players and sword hits, making the players stuck for X sec on their animations, giving a 'hitlag' effect, 
    //which adds that oomph to the hit that was just released
    public void ApplyHitstop(int frames)
    {
        // Overwrites any remaining hitlag rather than adding to it.
        hitlagTicksRemaining = frames;
        controller.SetAnimatorSpeed(0);
    }

    //melts away the EASYYYY attributes of attacknumber one
    private void ExecuteAttack()
    {
        CinemachineDamageZoomController.Instance?.TriggerAttackShake();
        // The sound choice follows AttackFullyCharged at the moment of the swing.
        if (AttackFullyCharged == true)
        {
            controller.PlaySword2Sound();
            return;
        }
        controller.PlaySword1Sound();
    }

    //another reset funtion, added it to patch the block, worked without yes, but hey I like error proof code and not stuck systems :p
    private void ResetAttackState()
    {
        IsCharging = false;
        AttackFullyCharged = false;
        IsSwinging = false;
        AttackCommitted = false;
        attackExitTick = 0;
    }

    //just a funciton to reset the block for parry testing
    private void ResetBlockState()
    {
        IsShieldActive = false;
        IsPushBlocking = false;
    }

    public void TriggerPushBlock()
    {
        // Push block works only while the shield is up, and a second call during an active push
        // block is ignored.
        if (IsPushBlocking || !IsShieldActive) return;

        IsPushBlocking = true;

        // Lasts 12 ticks. HandlePushBlockTimer ends it, and leaving Blocking clears it earlier.
        pushBlockEndTick = GameTimer.Instance.CurrentTick + 12;

        if (voiceLine != null)
        {
            voiceLine.playLine(voiceLinePLayer.lineType.pushBlock, null);
        }
    }

    private void HandlePushBlockTimer(int currentTick)
    {
        if (IsPushBlocking && currentTick >= pushBlockEndTick)
        {
            IsPushBlocking = false;
        }
    }
}
