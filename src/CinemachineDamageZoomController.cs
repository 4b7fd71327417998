/*
 * Plays short camera reactions to combat events in a Unity scene driven by Cinemachine: a zoom
 * punch when a player is damaged or blocks, and a shake when an attack lands. Callers reach it
 * through the static Instance. Each trigger works out a target size from the live view and starts
 * one coroutine that eases in, holds, then eases back out. A shared effect counter lets a newer
 * trigger or a cancel make the older coroutine stop on its next frame. The zoom is applied in one
 * of three ways: offsetting the group framing size, offsetting the group framing ortho range, or
 * writing the lens size directly. The shake either drives the gains of a Perlin noise component or
 * moves the output camera transform, and camera references are re-resolved from the brain before
 * most operations so effects follow whichever camera is live.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Cinemachine;
using UnityEngine;

public class CinemachineDamageZoomController : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private CinemachineCamera cinemachineCamera;
    [SerializeField] private CinemachineTargetGroup targetGroup;
    [SerializeField] private CinemachineBrain cinemachineBrain;
    [SerializeField] private Camera outputCamera;
    /// <summary>
    /// Read only in Start, where it gates ApplyBaseGameplayZoomIfEnabled; that method also needs
    /// applyBaseGameplayZoom to be on before it changes anything.
    /// </summary>
    [SerializeField] [Tooltip("When off, keeps your existing camera's baseline framing unchanged.")]
    private bool overrideExistingBaseZoom = false;
    /// <summary>
    /// LateUpdate returns at once while this is off, so neither the rigid nor the global damping
    /// values below are ever written in that case.
    /// </summary>
    [SerializeField] [Tooltip("When off, this script will not overwrite camera damping/blend settings every frame.")]
    private bool overrideExistingSmoothing = false;

    [Header("Zoom")]
    [Tooltip("Smaller = more zoomed-in (Orthographic Size).")]
    [SerializeField] private float zoomedOrthoSize = 5.2f;
    [Tooltip("Use relative zoom deltas from current camera size instead of fixed absolute sizes.")]
    [SerializeField] private bool useRelativeZoom = true;
    /// <summary>
    /// Added to the base size in relative mode, so with a base of 6 a damage hit aims for 5.1; a
    /// negative value tightens the frame.
    /// </summary>
    [SerializeField] private float damageZoomDelta = -0.9f;
    [SerializeField] private float blockZoomDelta = -0.4f;
    [SerializeField] private float zoomInTime = 0.06f;
    [SerializeField] private float holdTime = 0.12f;
    [SerializeField] private float returnTime = 0.75f;
    /// <summary>
    /// Both curves map normalized time 0..1 to the lerp factor; a null curve falls back to linear
    /// easing.
    /// </summary>
    [SerializeField] private AnimationCurve zoomInCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField] private AnimationCurve zoomOutCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    [Header("Gameplay Framing")]
    [Tooltip("Applies a tighter default gameplay frame so characters appear larger.")]
    [SerializeField] private bool applyBaseGameplayZoom = true;
    /// <summary>
    /// Clamped to 0.3..1 and written back to this field when applied, so an inspector value outside
    /// that range is overwritten at Start.
    /// </summary>
    [SerializeField] private float gameplayOrthoScale = 0.75f;

    [Header("Integration")]
    [Tooltip("When enabled, zoom effects drive Cinemachine Group Framing range instead of forcing lens size.")]
    [SerializeField] private bool integrateWithGroupFraming = true;
    [Tooltip("Preferred non-locking zoom mode: temporarily increases Group Framing size during impacts.")]
    [SerializeField] private bool useFramingSizeBiasForZoom = true;
    /// <summary>
    /// Each damage hit adds this to the framing size offset; a negative value is floored to zero,
    /// so it can never shrink the offset.
    /// </summary>
    [SerializeField] private float damageFramingSizeBoost = 0.18f;
    [SerializeField] private float blockFramingSizeBoost = 0.1f;
    /// <summary>
    /// Cap on the accumulated offset after damage hits, floored at 0.01; the routine itself clamps
    /// to the larger of this and the block cap.
    /// </summary>
    [SerializeField] private float maxFramingSizeBoost = 0.7f;
    /// <summary>
    /// Seconds after the latest hit before the accumulated framing offset starts easing back to
    /// zero; the zoom-in and hold time count toward it.
    /// </summary>
    [SerializeField] private float framingZoomDecayDelay = 0.8f;
    [SerializeField] private float framingZoomDecayTime = 0.45f;
    /// <summary>
    /// Block counterparts of the cap and decay timings above; whichever trigger fired last decides
    /// which set of timings the decay uses.
    /// </summary>
    [SerializeField] private float maxBlockFramingSizeBoost = 0.4f;
    [SerializeField] private float blockFramingZoomDecayDelay = 0.65f;
    [SerializeField] private float blockFramingZoomDecayTime = 0.35f;
    [Tooltip("Applies zoom as a temporary offset to Group Framing range so baseline framing can still adapt smoothly.")]
    [SerializeField] private bool useGroupFramingRangeBias = true;

    [Header("Block Zoom")]
    [SerializeField] private float blockZoomedOrthoSize = 6.2f;
    [SerializeField] private float blockZoomInTime = 0.04f;
    [SerializeField] private float blockHoldTime = 0.08f;
    [SerializeField] private float blockReturnTime = 0.25f;

    [Header("Attack Shake")]
    [SerializeField] private NoiseSettings attackShakeNoiseProfile;
    [SerializeField] private bool preferCinemachineNoiseShake = true;
    /// <summary>
    /// Multiplied by attackShakeFrequency to get the noise FrequencyGain, so 60 × 0.01 gives 0.6.
    /// </summary>
    [SerializeField] private float attackShakeFrequencyToNoiseScale = 0.01f;
    [SerializeField] private float attackShakeDuration = 0.12f;
    [SerializeField] private float attackShakeAmplitude = 0.06f;
    [SerializeField] private float attackShakeFrequency = 60f;
    /// <summary>
    /// When on, back-to-back attacks raise the shake amplitude by attackShakeAmplitudeStep up to
    /// attackShakeAmplitudeMax, and it eases back to the base amplitude after attackShakeDecayDelay
    /// without new attacks.
    /// </summary>
    [SerializeField] private bool useDynamicAttackShake = true;
    [SerializeField] private float attackShakeAmplitudeStep = 0.015f;
    [SerializeField] private float attackShakeAmplitudeMax = 0.14f;
    [SerializeField] private float attackShakeDecayDelay = 0.5f;
    [SerializeField] private float attackShakeDecayTime = 0.3f;

    [Header("Impact Rigidity")]
    [Tooltip("Uses rigid camera damping during zoom effects to reduce wobble.")]
    [SerializeField] private bool useRigidZoomSmoothing = true;
    /// <summary>
    /// Written each frame in place of the global damping while a zoom runs, if
    /// useRigidZoomSmoothing is on; zero means the composers follow without lag.
    /// </summary>
    [SerializeField] private Vector3 rigidPositionComposerDamping = Vector3.zero;
    [SerializeField] private Vector2 rigidRotationComposerDamping = Vector2.zero;
    [SerializeField] private float rigidGroupFramingDamping;

    [Header("Global Camera Smoothing")]
    [SerializeField] private bool applyGlobalSmoothing = true;
    [SerializeField] private Vector3 positionComposerDamping = new Vector3(1.2f, 1.2f, 1.2f);
    [SerializeField] private Vector2 rotationComposerDamping = new Vector2(0.8f, 0.8f);
    [SerializeField] private float groupFramingDamping = 3f;
    /// <summary>
    /// Applied as an EaseInOut default blend on the brain; only the global path sets it, so the
    /// rigid path leaves the last blend in place.
    /// </summary>
    [SerializeField] private float brainDefaultBlendTime = 0.2f;

    [Header("Target Focus")]
    [Tooltip("When enabled, zoom temporarily biases target-group weights toward the impacted player.")]
    [SerializeField] private bool focusOnVictimDuringZoom;
    [Tooltip("Weight multiplier for the damaged player while zooming.")]
    [SerializeField] private float victimWeightMultiplier = 3f;
    [Tooltip("Weight multiplier for other players while zooming.")]
    [SerializeField] private float othersWeightMultiplier = 0.2f;
    [Header("FightingCameraController Integration")]
    [Tooltip("When enabled, damage hits also trigger a hit-zoom impulse on FightingCameraController (the two systems layer additively — this adds a direct ortho punch on top of GroupFraming bias).")]
    [SerializeField] private bool forwardHitsToFightingCameraController = true;
    [Tooltip("Intensity override passed to FightingCameraController.TriggerHitZoom() on a damage hit. -1 = use FightingCameraController's own default hitZoomIntensity.")]
    [SerializeField] private float fccDamageHitZoomIntensity = -1f;
    [Tooltip("Intensity override for block hits. -1 = use FightingCameraController's own default.")]
    [SerializeField] private float fccBlockHitZoomIntensity = -1f;

    /// <summary>
    /// Baseline weight and radius per target transform, used to restore the group after a focus.
    /// CacheDefaults fills it, and damage triggers and SetGroupFocus add targets that are missing.
    /// </summary>
    private readonly Dictionary<Transform, TargetDefaults> defaultsByTarget = new();
    /// <summary>
    /// Fallback returned by GetCurrentOrthoSize when no camera is found; it stays 0 if none existed
    /// in Awake, and the base gameplay zoom replaces it.
    /// </summary>
    private float defaultOrthoSize;
    /// <summary>
    /// Generation counter. Each trigger and each cancel increments it; a running ZoomRoutine keeps
    /// the value it started with and stops on the first frame the two differ.
    /// </summary>
    private int activeEffectId;
    private Coroutine zoomRoutine;
    private Coroutine shakeRoutine;
    /// <summary>
    /// True while ZoomRoutine runs. LateUpdate uses it to pick rigid damping, and triggers use it
    /// to measure from activeZoomReturnSize instead of the mid-zoom size.
    /// </summary>
    private bool zoomEffectActive;
    /// <summary>
    /// Camera-local x/y shake for the current frame, turned into a world offset by
    /// ApplyShakeOffset.
    /// </summary>
    private Vector3 currentShakeOffset;
    /// <summary>
    /// Snapshot of the group framing range and size taken on first use per camera; the bool flags
    /// say whether each one has been captured for the current owner.
    /// </summary>
    private Vector2 defaultGroupFramingOrthoSizeRange;
    private bool hasDefaultGroupFramingRange;
    private float defaultGroupFramingSize;
    private bool hasDefaultGroupFramingSize;
    /// <summary>
    /// The group framing component that the snapshot belongs to; a different component found later
    /// causes a fresh snapshot.
    /// </summary>
    private CinemachineGroupFraming defaultGroupFramingOwner;
    /// <summary>
    /// Size that a chain of overlapping zooms returns to. The first hit sets it from the live size,
    /// later hits reuse it while the effect is active, and it is cleared when a routine finishes
    /// normally.
    /// </summary>
    private float activeZoomReturnSize;
    private bool hasActiveZoomReturnSize;
    /// <summary>
    /// Framing size offset built up over rapid hits, clamped to the damage or block cap; reset to 0
    /// when a zoom ends or is cancelled.
    /// </summary>
    private float accumulatedFramingSizeBoost;
    /// <summary>
    /// Unscaled time of the latest zoom trigger; the framing decay waits measure from it.
    /// </summary>
    private float lastZoomTriggerTime;
    /// <summary>
    /// Copied from the damage or block settings by each trigger, so the decay follows the kind of
    /// hit that came last.
    /// </summary>
    private float activeFramingZoomDecayDelay;
    private float activeFramingZoomDecayTime;
    /// <summary>
    /// Ramped amplitude for dynamic shake; it starts at 0, and the first attack lifts it to the
    /// base amplitude plus one step.
    /// </summary>
    private float currentAttackShakeAmplitude;
    private float lastAttackShakeTriggerTime;
    private Coroutine shakeDecayRoutine;
    /// <summary>
    /// World-space offset last added to the output camera; it is subtracted before a new one is
    /// added so the camera does not drift.
    /// </summary>
    private Vector3 appliedOutputShakeOffset;
    private bool hasAppliedOutputShakeOffset;
    private CinemachineBasicMultiChannelPerlin shakePerlin;
    /// <summary>
    /// Gains captured when a noise component is first adopted and restored after each shake; the
    /// amplitude default is always stored as 0.
    /// </summary>
    private bool hasShakePerlinDefaults;
    private float shakePerlinDefaultAmplitude;
    private float shakePerlinDefaultFrequency;
    /// <summary>
    /// Built once on demand and reused, so repeated shakes do not create new profile assets.
    /// </summary>
    private NoiseSettings runtimeAttackShakeNoiseProfile;

    public static CinemachineDamageZoomController Instance { get; private set; }

    private void Awake()
    {
        // A second instance destroys its whole GameObject, not just this component, and returns
        // before touching the cameras.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        // References are resolved first because CacheDefaults reads the lens size and the target
        // group from them.
        RefreshCameraReferences();
        CacheDefaults();
    }

    private void OnDestroy()
    {
        // Noise gains go back to rest and any transform shake is removed, so a destroyed
        // controller does not leave the camera shaking or displaced.
        ResetShakePerlinToDefault();
        ClearShakeOffset();
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void OnDisable()
    {
        ResetShakePerlinToDefault();
        ClearShakeOffset();
    }

    private void Start()
    {
        RefreshCameraReferences();
        // Group framing defaults are captured once per camera (see CacheGroupFramingDefaults), so
        // later zoom offsets are always measured from that camera's first snapshot.
        CacheGroupFramingDefaults();
        // The base zoom scales whatever size the camera has at Start and also becomes
        // defaultOrthoSize.
        if (overrideExistingBaseZoom)
        {
            ApplyBaseGameplayZoomIfEnabled();
        }
    }

    private void LateUpdate()
    {
        if (!overrideExistingSmoothing)
        {
            return;
        }

        if (!applyGlobalSmoothing)
        {
            return;
        }

        // Runs after Update every frame and rewrites the damping each time, switching to the rigid
        // values only while a zoom is active and rigid smoothing is on.
        RefreshCameraReferences();
        if (zoomEffectActive && useRigidZoomSmoothing)
        {
            ApplyRigidSmoothing();
        }
        else
        {
            ApplyGlobalSmoothing();
        }
    }

    /// <summary>
    /// Records the starting lens size, preferring the Cinemachine lens over the output camera, then
    /// snapshots weight and radius for each group member, skipping members with no object.
    /// </summary>
    private void CacheDefaults()
    {
        if (cinemachineCamera != null)
        {
            defaultOrthoSize = cinemachineCamera.Lens.OrthographicSize;
        }
        else if (outputCamera != null)
        {
            defaultOrthoSize = outputCamera.orthographicSize;
        }

        defaultsByTarget.Clear();

        if (targetGroup == null)
        {
            return;
        }

        for (int i = 0; i < targetGroup.Targets.Count; i++)
        {
            var target = targetGroup.Targets[i];
            if (target.Object == null)
            {
                continue;
            }

            defaultsByTarget[target.Object] = new TargetDefaults
            {
                Weight = target.Weight,
                Radius = target.Radius
            };
        }
    }

    /// <summary>
    /// Starts a damage zoom on the resolved victim. With a live size of 6 and no active effect, the
    /// base is 6, the relative target is 5.1, clamping to a range such as [4,8] keeps 5.1, and the
    /// cap at the current size keeps 5.1.
    /// </summary>
    public void TriggerDamageZoom(int playerIndex, Transform damagedPlayer)
    {
        if (targetGroup == null)
        {
            targetGroup = FindFirstObjectByType<CinemachineTargetGroup>();
        }

        var victim = ResolveVictimTarget(playerIndex, damagedPlayer);
        if (victim == null)
        {
            return;
        }

        RefreshCameraReferences();

        if (cinemachineCamera == null && outputCamera == null)
        {
            return;
        }

        float currentSize = GetCurrentZoomSize();
        // During a chain of hits the base stays the pre-chain size, so a second hit arriving at
        // 5.5 still aims for 6 − 0.9 = 5.1 instead of 4.6.
        float baseSize = zoomEffectActive && hasActiveZoomReturnSize
            ? activeZoomReturnSize
            : currentSize;
        float targetSize = ResolveTargetZoomSize(baseSize, zoomedOrthoSize, damageZoomDelta);
        // Keeps the target at or below the present size, so a retrigger never zooms out part way
        // through an effect.
        targetSize = Mathf.Min(targetSize, currentSize);
        float framingSizeBoost = Mathf.Max(0f, damageFramingSizeBoost);
        // Rapid hits stack: with 0.18 already accumulated, a live offset of 0.1 and a boost of
        // 0.18, the result is max(0.18, 0.1) + 0.18 = 0.36; a fourth hit would give 0.72, clamped
        // to 0.7.
        if (ShouldUseAccumulatedFramingZoom())
        {
            float existingOffset = GetCurrentGroupFramingSizeOffset();
            accumulatedFramingSizeBoost = Mathf.Clamp(
                Mathf.Max(accumulatedFramingSizeBoost, existingOffset) + framingSizeBoost,
                0f,
                Mathf.Max(0.01f, maxFramingSizeBoost));
        }
        activeFramingZoomDecayDelay = framingZoomDecayDelay;
        activeFramingZoomDecayTime = framingZoomDecayTime;
        lastZoomTriggerTime = Time.unscaledTime;
        hasActiveZoomReturnSize = true;
        // Stored after the target is computed so every hit in the chain eases back to the same
        // pre-chain size.
        activeZoomReturnSize = baseSize;

        // Forward hit event to FightingCameraController (optional additional layer of zoom)
        if (forwardHitsToFightingCameraController && FightingCameraController.Instance != null)
        {
            FightingCameraController.Instance.TriggerHitZoom(fccDamageHitZoomIntensity);
        }

        // Records the victim's weight and radius if they are missing, so RestoreGroupDefaults has
        // a baseline for a target added after Awake.
        if (targetGroup != null)
        {
            int memberIndex = targetGroup.FindMember(victim);
            if (memberIndex >= 0)
            {
                var member = targetGroup.Targets[memberIndex];
                if (!defaultsByTarget.ContainsKey(victim))
                {
                    defaultsByTarget[victim] = new TargetDefaults
                    {
                        Weight = member.Weight,
                        Radius = member.Radius
                    };
                }
            }
        }

        // The counter is bumped before the old routine is stopped, so a routine stopped here, or
        // one that was already stopped, cannot match it again; the new routine sets
        // zoomEffectActive back to true.
        activeEffectId++;
        if (zoomRoutine != null)
        {
            StopCoroutine(zoomRoutine);
            zoomEffectActive = false;
            zoomRoutine = null;
        }

        // The live size is passed as the start so easing begins from the current view, while
        // baseSize is where the return phase ends.
        zoomRoutine = StartCoroutine(ZoomRoutine(activeEffectId, victim, currentSize, targetSize, baseSize, framingSizeBoost, Mathf.Max(0f, zoomInTime), Mathf.Max(0f, holdTime), Mathf.Max(0f, returnTime)));
    }

    /// <summary>
    /// Same flow as TriggerDamageZoom, using the block size, delta, boost, cap, timings and
    /// intensity; it does not record the target's defaults here, and SetGroupFocus adds them when
    /// needed.
    /// </summary>
    public void TriggerBlockZoom(int playerIndex, Transform blockingPlayer)
    {
        if (targetGroup == null)
        {
            targetGroup = FindFirstObjectByType<CinemachineTargetGroup>();
        }

        var victim = ResolveVictimTarget(playerIndex, blockingPlayer);
        if (victim == null)
        {
            return;
        }

        RefreshCameraReferences();

        if (cinemachineCamera == null && outputCamera == null)
        {
            return;
        }

        float currentSize = GetCurrentZoomSize();
        float baseSize = zoomEffectActive && hasActiveZoomReturnSize
            ? activeZoomReturnSize
            : currentSize;
        float targetSize = ResolveTargetZoomSize(baseSize, blockZoomedOrthoSize, blockZoomDelta);
        targetSize = Mathf.Min(targetSize, currentSize);
        float framingSizeBoost = Mathf.Max(0f, blockFramingSizeBoost);
        if (ShouldUseAccumulatedFramingZoom())
        {
            float existingOffset = GetCurrentGroupFramingSizeOffset();
            accumulatedFramingSizeBoost = Mathf.Clamp(
                Mathf.Max(accumulatedFramingSizeBoost, existingOffset) + framingSizeBoost,
                0f,
                Mathf.Max(0.01f, maxBlockFramingSizeBoost));
        }
        activeFramingZoomDecayDelay = blockFramingZoomDecayDelay;
        activeFramingZoomDecayTime = blockFramingZoomDecayTime;
        lastZoomTriggerTime = Time.unscaledTime;
        hasActiveZoomReturnSize = true;
        activeZoomReturnSize = baseSize;

        // Forward hit event to FightingCameraController (optional additional layer of zoom)
        if (forwardHitsToFightingCameraController && FightingCameraController.Instance != null)
        {
            FightingCameraController.Instance.TriggerHitZoom(fccBlockHitZoomIntensity);
        }

        activeEffectId++;
        if (zoomRoutine != null)
        {
            StopCoroutine(zoomRoutine);
            zoomEffectActive = false;
            zoomRoutine = null;
        }

        zoomRoutine = StartCoroutine(ZoomRoutine(activeEffectId, victim, currentSize, targetSize, baseSize, framingSizeBoost, Mathf.Max(0f, blockZoomInTime), Mathf.Max(0f, blockHoldTime), Mathf.Max(0f, blockReturnTime)));
    }

    /// <summary>
    /// Returns early for a non-positive duration or amplitude, or when no Cinemachine camera is
    /// found, even though the transform shake path would only need the output camera.
    /// </summary>
    public void TriggerAttackShake()
    {
        if (attackShakeDuration <= 0f || attackShakeAmplitude <= 0f)
        {
            return;
        }

        RefreshCameraReferences();
        if (cinemachineCamera == null)
        {
            return;
        }

        float shakeAmplitudeForImpact = attackShakeAmplitude;
        // With a base of 0.06 and a step of 0.015, successive attacks give 0.075, 0.09, 0.105 and
        // so on, capped at 0.14; the decay routine is restarted so its delay counts from this
        // attack.
        if (useDynamicAttackShake)
        {
            float baseAmplitude = Mathf.Max(0.001f, attackShakeAmplitude);
            currentAttackShakeAmplitude = Mathf.Clamp(
                Mathf.Max(currentAttackShakeAmplitude, baseAmplitude) + Mathf.Max(0f, attackShakeAmplitudeStep),
                baseAmplitude,
                Mathf.Max(baseAmplitude, attackShakeAmplitudeMax));
            lastAttackShakeTriggerTime = Time.unscaledTime;
            shakeAmplitudeForImpact = currentAttackShakeAmplitude;

            if (shakeDecayRoutine != null)
            {
                StopCoroutine(shakeDecayRoutine);
            }
            shakeDecayRoutine = StartCoroutine(AttackShakeDecayRoutine());
        }

        // Only one shake runs at a time; a new attack replaces the running one at its new
        // amplitude instead of adding to it.
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
        }

        if (preferCinemachineNoiseShake)
        {
            // Falls back to moving the camera transform when no noise component with a profile can
            // be set up.
            if (!EnsureShakePerlin())
            {
                shakeRoutine = StartCoroutine(AttackShakeRoutine(shakeAmplitudeForImpact));
            }
            else
            {
                shakeRoutine = StartCoroutine(AttackShakePerlinRoutine(shakeAmplitudeForImpact));
            }
        }
        else
        {
            shakeRoutine = StartCoroutine(AttackShakeRoutine(shakeAmplitudeForImpact));
        }
    }

    /// <summary>
    /// Stops every running effect at once: the zoom and shake routines are halted, the
    /// accumulations and ramped amplitude reset, noise returned to rest, the transform offset
    /// removed, and framing and target weights restored from their snapshots.
    /// </summary>
    public void CancelActiveEffects()
    {
        activeEffectId++;

        if (zoomRoutine != null)
        {
            StopCoroutine(zoomRoutine);
            zoomRoutine = null;
        }

        zoomEffectActive = false;
        hasActiveZoomReturnSize = false;
        accumulatedFramingSizeBoost = 0f;

        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
            shakeRoutine = null;
        }

        if (shakeDecayRoutine != null)
        {
            StopCoroutine(shakeDecayRoutine);
            shakeDecayRoutine = null;
        }

        currentAttackShakeAmplitude = 0f;
        ResetShakePerlinToDefault();
        ClearShakeOffset();
        RestoreGroupFramingDefaults();
        RestoreGroupDefaults();
    }

    /// <summary>
    /// playerIndex is treated as an index into the target group's members; a non-null member there
    /// wins over the passed transform. Otherwise the passed transform is returned, even if it is
    /// not in the group, so null comes back only when both are missing.
    /// </summary>
    private Transform ResolveVictimTarget(int playerIndex, Transform fallback)
    {
        if (targetGroup != null)
        {
            if (playerIndex >= 0 && playerIndex < targetGroup.Targets.Count)
            {
                var indexedTarget = targetGroup.Targets[playerIndex].Object;
                if (indexedTarget != null)
                {
                    return indexedTarget;
                }
            }

            if (fallback != null)
            {
                targetGroup.FindMember(fallback);
                return fallback;
            }
        }

        return fallback;
    }

    private IEnumerator ZoomRoutine(int effectId, Transform victim, float startSize, float targetSize, float returnSize, float framingSizeBoost, float inTime, float hold, float outTime)
    {
        zoomEffectActive = true;
        CacheGroupFramingDefaults();
        // Picks the apply mode once per run: the framing size offset first, then the ortho range
        // offset, and otherwise direct size writes; the two bias modes also need a snapshot and a
        // live group framing component.
        bool useFramingBias = integrateWithGroupFraming
                              && useFramingSizeBiasForZoom
                              && hasDefaultGroupFramingSize
                              && TryGetGroupFraming(out _);
        bool useRangeBias = !useFramingBias
                            && integrateWithGroupFraming
                            && useGroupFramingRangeBias
                            && hasDefaultGroupFramingRange
                            && TryGetGroupFraming(out _);
        // Range offsets are measured from the return size: starting at 5.5 with a return of 6
        // gives −0.5, and a target of 5.1 gives −0.9; the Min keeps the target offset no larger
        // than the start offset.
        float startRangeOffset = startSize - returnSize;
        float targetRangeOffset = targetSize - returnSize;
        targetRangeOffset = Mathf.Min(targetRangeOffset, startRangeOffset);
        float startFramingOffset = GetCurrentGroupFramingSizeOffset();
        float maxConfiguredFramingOffset = Mathf.Max(0.01f, Mathf.Max(maxFramingSizeBoost, maxBlockFramingSizeBoost));
        // In accumulated mode the target is the stacked boost or the live offset, whichever is
        // larger, clamped to the larger of the damage and block caps; otherwise it is the
        // single-hit boost or the live offset, whichever is larger.
        float targetFramingOffset = ShouldUseAccumulatedFramingZoom()
            ? Mathf.Clamp(Mathf.Max(accumulatedFramingSizeBoost, startFramingOffset), 0f, maxConfiguredFramingOffset)
            : Mathf.Max(framingSizeBoost, startFramingOffset);

        // Zoom in
        if (inTime > 0f)
        {
            float t = 0f;
            while (t < inTime)
            {
                // A superseded run restores the framing snapshot and exits; it leaves target
                // weights and a directly written lens size as they are for the newer run to
                // handle.
                if (effectId != activeEffectId)
                {
                    zoomEffectActive = false;
                    zoomRoutine = null;
                    RestoreGroupFramingDefaults();
                    yield break;
                }

                float normalized = Mathf.Clamp01(t / inTime);
                float eased = zoomInCurve != null ? zoomInCurve.Evaluate(normalized) : normalized;

                if (useRangeBias)
                {
                    ApplyGroupFramingRangeOffset(Mathf.Lerp(startRangeOffset, targetRangeOffset, eased));
                }
                else if (useFramingBias)
                {
                    ApplyGroupFramingSizeOffset(Mathf.Lerp(startFramingOffset, targetFramingOffset, eased));
                }
                else
                {
                    SetZoomSize(Mathf.Lerp(startSize, targetSize, eased));
                }

                if (focusOnVictimDuringZoom)
                {
                    SetGroupFocus(victim, normalized);
                }

                // Yields before advancing time, so the first frame is applied at t = 0; unscaled
                // time keeps the effect's length independent of Time.timeScale.
                yield return null;
                t += Time.unscaledDeltaTime;
            }
        }

        // Snaps to the exact target because the loop can end before the eased value reaches 1;
        // this also applies the target at once when inTime is 0.
        if (useRangeBias)
        {
            ApplyGroupFramingRangeOffset(targetRangeOffset);
        }
        else if (useFramingBias)
        {
            ApplyGroupFramingSizeOffset(targetFramingOffset);
        }
        else
        {
            SetZoomSize(targetSize);
        }

        if (focusOnVictimDuringZoom)
        {
            SetGroupFocus(victim, 1f);
        }

        // Hold at zoomed-in size
        if (hold > 0f)
        {
            float t = 0f;
            while (t < hold)
            {
                if (effectId != activeEffectId)
                {
                    zoomEffectActive = false;
                    zoomRoutine = null;
                    RestoreGroupFramingDefaults();
                    yield break;
                }

                yield return null;
                t += Time.unscaledDeltaTime;
            }
        }

        // Accumulated framing mode ignores outTime. With zoomInTime 0.06 and holdTime 0.12, 0.18 s
        // of the 0.8 s delay has already passed, so the wait below adds about 0.62 s before the
        // decay begins.
        if (useFramingBias && ShouldUseAccumulatedFramingZoom())
        {
            float decayDelay = Mathf.Max(0f, activeFramingZoomDecayDelay);
            while (Time.unscaledTime - lastZoomTriggerTime < decayDelay)
            {
                if (effectId != activeEffectId)
                {
                    zoomEffectActive = false;
                    zoomRoutine = null;
                    RestoreGroupFramingDefaults();
                    yield break;
                }

                yield return null;
            }

            // Decays from the live offset instead of targetFramingOffset, so whatever size is
            // showing now eases smoothly to zero.
            float recentBoost = GetCurrentGroupFramingSizeOffset();
            float framingDecayTime = Mathf.Max(0.01f, activeFramingZoomDecayTime);
            float decayT = 0f;
            while (decayT < framingDecayTime)
            {
                if (effectId != activeEffectId)
                {
                    zoomEffectActive = false;
                    zoomRoutine = null;
                    RestoreGroupFramingDefaults();
                    yield break;
                }

                float normalized = Mathf.Clamp01(decayT / framingDecayTime);
                float eased = zoomOutCurve != null ? zoomOutCurve.Evaluate(normalized) : normalized;
                ApplyGroupFramingSizeOffset(Mathf.Lerp(recentBoost, 0f, eased));

                if (focusOnVictimDuringZoom)
                {
                    SetGroupFocus(victim, 1f - normalized);
                }

                yield return null;
                decayT += Time.unscaledDeltaTime;
            }

            // Forces an exact zero offset because the last loop frame stops short of the end of
            // the curve.
            ApplyGroupFramingSizeOffset(0f);
        }
        else
        {
            // Zoom out over return time
            float decayStartSize = useRangeBias ? targetRangeOffset : (useFramingBias ? targetFramingOffset : GetCurrentZoomSize());
            if (outTime > 0f)
            {
                float t = 0f;
                while (t < outTime)
                {
                    if (effectId != activeEffectId)
                    {
                        zoomEffectActive = false;
                        zoomRoutine = null;
                        RestoreGroupFramingDefaults();
                        yield break;
                    }

                    float normalized = Mathf.Clamp01(t / outTime);
                    float eased = zoomOutCurve != null ? zoomOutCurve.Evaluate(normalized) : normalized;
                    if (useRangeBias)
                    {
                        ApplyGroupFramingRangeOffset(Mathf.Lerp(decayStartSize, 0f, eased));
                    }
                    else if (useFramingBias)
                    {
                        ApplyGroupFramingSizeOffset(Mathf.Lerp(decayStartSize, 0f, eased));
                    }
                    else
                    {
                        // Direct mode eases the size itself back to the chain's return size, not
                        // to zero.
                        SetZoomSize(Mathf.Lerp(decayStartSize, returnSize, eased));
                    }

                    if (focusOnVictimDuringZoom)
                    {
                        SetGroupFocus(victim, 1f - normalized);
                    }

                    yield return null;
                    t += Time.unscaledDeltaTime;
                }
            }
        }

        // Runs on every normal finish; in direct mode it also undoes the collapsed [size, size]
        // range that SetZoomSize wrote.
        RestoreGroupFramingDefaults();

        // Without framing integration the lens is set to the exact return size, removing any
        // leftover from the last eased frame.
        if (!integrateWithGroupFraming)
        {
            SetOrthoSize(returnSize);
        }

        if (focusOnVictimDuringZoom)
        {
            RestoreGroupDefaults();
        }

        // Clearing the chain state means the next trigger measures from the live size again, with
        // no stacked boost.
        zoomEffectActive = false;
        zoomRoutine = null;
        hasActiveZoomReturnSize = false;
        accumulatedFramingSizeBoost = 0f;
    }

    /// <summary>
    /// Clears the previous offset before computing a new one, so offsets never stack. Perlin values
    /// in 0..1 are remapped to −1..1 and scaled by an amplitude that fades linearly, so 0.075 at
    /// halfway allows at most 0.0375 units.
    /// </summary>
    private IEnumerator AttackShakeRoutine(float amplitude)
    {
        ClearShakeOffset();

        float elapsed = 0f;
        while (elapsed < attackShakeDuration)
        {
            ClearShakeOffset();

            float normalized = Mathf.Clamp01(elapsed / attackShakeDuration);
            float decay = 1f - normalized;
            float wave = elapsed * Mathf.Max(1f, attackShakeFrequency);

            // Each axis samples the noise along a different line, so x and y do not move in
            // lockstep.
            float offsetX = (Mathf.PerlinNoise(wave, 0.37f) - 0.5f) * 2f;
            float offsetY = (Mathf.PerlinNoise(0.59f, wave) - 0.5f) * 2f;

            currentShakeOffset = new Vector3(offsetX, offsetY, 0f) * (amplitude * decay);
            ApplyShakeOffset();

            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        ClearShakeOffset();
        shakeRoutine = null;
    }

    private IEnumerator AttackShakePerlinRoutine(float amplitude)
    {
        // Checks again because the camera can change between the trigger and this first frame; on
        // failure it hands off to the transform shake and replaces the handle that
        // CancelActiveEffects would stop.
        if (!EnsureShakePerlin())
        {
            shakeRoutine = StartCoroutine(AttackShakeRoutine(amplitude));
            yield break;
        }

        float elapsed = 0f;
        // The gain is fixed for the whole shake; 60 × 0.01 gives 0.6, and the product is made
        // positive and floored at 0.01.
        float frequencyGain = Mathf.Max(0.01f, Mathf.Abs(attackShakeFrequency * Mathf.Max(0.001f, attackShakeFrequencyToNoiseScale)));

        while (elapsed < attackShakeDuration)
        {
            if (!EnsureShakePerlin())
            {
                break;
            }

            float normalized = Mathf.Clamp01(elapsed / attackShakeDuration);
            float decay = 1f - normalized;

            // The amplitude falls linearly from the impact amplitude to zero over
            // attackShakeDuration; the reset after the loop restores the rest gains even if the
            // loop ended early.
            shakePerlin.AmplitudeGain = Mathf.Max(0f, amplitude * decay);
            shakePerlin.FrequencyGain = frequencyGain;

            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        ResetShakePerlinToDefault();
        shakeRoutine = null;
    }

    /// <summary>
    /// Makes sure the current camera has a noise component with a profile and captured rest gains.
    /// Lookup order is the Noise stage component, then any such component on the same object, then
    /// a newly added one; the profile comes from the component itself, then the serialized field,
    /// then the runtime profile.
    /// </summary>
    private bool EnsureShakePerlin()
    {
        RefreshCameraReferences();
        if (cinemachineCamera == null)
        {
            return false;
        }

        // Looks the component up again when the active camera has changed since it was cached;
        // the old camera's noise goes back to rest and the new one's defaults are captured.
        if (shakePerlin == null || shakePerlin.gameObject != cinemachineCamera.gameObject)
        {
            ResetShakePerlinToDefault();
            hasShakePerlinDefaults = false;
            shakePerlin = cinemachineCamera.GetCinemachineComponent(CinemachineCore.Stage.Noise) as CinemachineBasicMultiChannelPerlin;
            if (shakePerlin == null)
            {
                cinemachineCamera.TryGetComponent(out shakePerlin);
            }
        }

        if (shakePerlin == null)
        {
            shakePerlin = cinemachineCamera.gameObject.AddComponent<CinemachineBasicMultiChannelPerlin>();
            hasShakePerlinDefaults = false;
        }

        if (shakePerlin.NoiseProfile == null)
        {
            shakePerlin.NoiseProfile = attackShakeNoiseProfile;
        }

        if (shakePerlin.NoiseProfile == null)
        {
            shakePerlin.NoiseProfile = GetOrCreateRuntimeAttackShakeNoiseProfile();
        }

        if (shakePerlin.NoiseProfile == null)
        {
            return false;
        }

        if (!hasShakePerlinDefaults)
        {
            // The rest amplitude is forced to 0 so the camera is still between shakes, while the
            // component's own frequency is kept, floored at 0.01.
            shakePerlinDefaultAmplitude = 0f;
            shakePerlinDefaultFrequency = Mathf.Max(0.01f, shakePerlin.FrequencyGain);
            shakePerlin.AmplitudeGain = shakePerlinDefaultAmplitude;
            shakePerlin.FrequencyGain = shakePerlinDefaultFrequency;
            hasShakePerlinDefaults = true;
        }

        return true;
    }

    /// <summary>
    /// Three layers with rising frequency and falling amplitude, reused for both position and
    /// orientation noise.
    /// </summary>
    private NoiseSettings GetOrCreateRuntimeAttackShakeNoiseProfile()
    {
        if (runtimeAttackShakeNoiseProfile != null)
        {
            return runtimeAttackShakeNoiseProfile;
        }

        runtimeAttackShakeNoiseProfile = ScriptableObject.CreateInstance<NoiseSettings>();
        runtimeAttackShakeNoiseProfile.name = "RuntimeAttackShakeNoiseProfile";

        var layerOne = BuildNoiseLayer(0.8f, 0.12f, 0.16f, 0.1f);
        var layerTwo = BuildNoiseLayer(1.7f, 0.08f, 0.1f, 0.07f);
        var layerThree = BuildNoiseLayer(3.4f, 0.04f, 0.05f, 0.03f);

        runtimeAttackShakeNoiseProfile.PositionNoise = new[] { layerOne, layerTwo, layerThree };
        runtimeAttackShakeNoiseProfile.OrientationNoise = new[] { layerOne, layerTwo, layerThree };

        return runtimeAttackShakeNoiseProfile;
    }

    private NoiseSettings.TransformNoiseParams BuildNoiseLayer(float frequency, float ampX, float ampY, float ampZ)
    {
        return new NoiseSettings.TransformNoiseParams
        {
            X = new NoiseSettings.NoiseParams { Frequency = frequency, Amplitude = ampX, Constant = false },
            Y = new NoiseSettings.NoiseParams { Frequency = frequency, Amplitude = ampY, Constant = false },
            Z = new NoiseSettings.NoiseParams { Frequency = frequency, Amplitude = ampZ, Constant = false }
        };
    }

    /// <summary>
    /// Without captured defaults only the amplitude is zeroed and the frequency is left alone; with
    /// them both gains go back to their captured values.
    /// </summary>
    private void ResetShakePerlinToDefault()
    {
        if (shakePerlin == null)
        {
            return;
        }

        if (!hasShakePerlinDefaults)
        {
            shakePerlin.AmplitudeGain = 0f;
            return;
        }

        shakePerlin.AmplitudeGain = shakePerlinDefaultAmplitude;
        shakePerlin.FrequencyGain = shakePerlinDefaultFrequency;
    }

    /// <summary>
    /// Waits until attackShakeDecayDelay has passed since the latest attack, then eases the ramped
    /// amplitude back to the base; for example 0.12 toward 0.06 over 0.3 s reads 0.09 at 0.15 s.
    /// </summary>
    private IEnumerator AttackShakeDecayRoutine()
    {
        float delay = Mathf.Max(0f, attackShakeDecayDelay);
        while (Time.unscaledTime - lastAttackShakeTriggerTime < delay)
        {
            yield return null;
        }

        float startAmplitude = currentAttackShakeAmplitude;
        float baseAmplitude = Mathf.Max(0.001f, attackShakeAmplitude);
        float decayTime = Mathf.Max(0.01f, attackShakeDecayTime);
        float t = 0f;
        while (t < decayTime)
        {
            // Stops if a newer attack landed during the decay, leaving the raised amplitude in
            // place.
            if (Time.unscaledTime - lastAttackShakeTriggerTime < delay)
            {
                yield break;
            }

            float normalized = Mathf.Clamp01(t / decayTime);
            currentAttackShakeAmplitude = Mathf.Lerp(startAmplitude, baseAmplitude, normalized);
            yield return null;
            t += Time.unscaledDeltaTime;
        }

        currentAttackShakeAmplitude = baseAmplitude;
        shakeDecayRoutine = null;
    }

    /// <summary>
    /// The lens is read out, changed and assigned back as a whole; the output camera is written as
    /// well, but only when it is orthographic.
    /// </summary>
    private void SetOrthoSize(float size)
    {
        RefreshCameraReferences();
        if (cinemachineCamera != null)
        {
            var lens = cinemachineCamera.Lens;
            lens.OrthographicSize = size;
            cinemachineCamera.Lens = lens;
        }

        if (outputCamera != null && outputCamera.orthographic)
        {
            outputCamera.orthographicSize = size;
        }
    }

    /// <summary>
    /// Prefers the Cinemachine lens, then the output camera, then the cached default when neither
    /// camera exists.
    /// </summary>
    private float GetCurrentOrthoSize()
    {
        RefreshCameraReferences();
        if (cinemachineCamera != null)
        {
            return cinemachineCamera.Lens.OrthographicSize;
        }

        if (outputCamera != null)
        {
            return outputCamera.orthographicSize;
        }

        return defaultOrthoSize;
    }

    /// <summary>
    /// With a brain present, the output camera is always taken from the brain, and the virtual
    /// camera follows the brain's active one when it is a CinemachineCamera. Scene searches run
    /// only for references that are still null, which keeps the frequent calls from here cheap.
    /// </summary>
    private void RefreshCameraReferences()
    {
        if (targetGroup == null)
        {
            targetGroup = FindFirstObjectByType<CinemachineTargetGroup>();
        }

        if (cinemachineBrain == null)
        {
            cinemachineBrain = FindFirstObjectByType<CinemachineBrain>();
        }

        if (cinemachineBrain != null)
        {
            outputCamera = cinemachineBrain.OutputCamera;

            if (cinemachineBrain.ActiveVirtualCamera is CinemachineCamera brainActiveCamera)
            {
                cinemachineCamera = brainActiveCamera;
            }
            else if (cinemachineCamera == null)
            {
                cinemachineCamera = FindFirstObjectByType<CinemachineCamera>();
            }
        }
        else
        {
            if (cinemachineCamera == null)
            {
                cinemachineCamera = FindFirstObjectByType<CinemachineCamera>();
            }

            if (outputCamera == null)
            {
                outputCamera = Camera.main;
            }
        }
    }

    /// <summary>
    /// Negative inspector values are floored at zero before being written; the brain's default
    /// blend is read out, changed to EaseInOut with the configured time, and assigned back.
    /// </summary>
    private void ApplyGlobalSmoothing()
    {
        if (cinemachineCamera != null)
        {
            if (cinemachineCamera.GetCinemachineComponent(CinemachineCore.Stage.Body) is CinemachinePositionComposer positionComposer)
            {
                positionComposer.Damping = new Vector3(
                    Mathf.Max(0f, positionComposerDamping.x),
                    Mathf.Max(0f, positionComposerDamping.y),
                    Mathf.Max(0f, positionComposerDamping.z));
            }

            if (cinemachineCamera.GetCinemachineComponent(CinemachineCore.Stage.Aim) is CinemachineRotationComposer rotationComposer)
            {
                rotationComposer.Damping = new Vector2(
                    Mathf.Max(0f, rotationComposerDamping.x),
                    Mathf.Max(0f, rotationComposerDamping.y));
            }

            if (cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var groupFraming))
            {
                groupFraming.Damping = Mathf.Max(0f, groupFramingDamping);
            }
        }

        if (cinemachineBrain != null)
        {
            var defaultBlend = cinemachineBrain.DefaultBlend;
            defaultBlend.Style = CinemachineBlendDefinition.Styles.EaseInOut;
            defaultBlend.Time = Mathf.Max(0f, brainDefaultBlendTime);
            cinemachineBrain.DefaultBlend = defaultBlend;
        }
    }

    /// <summary>
    /// Same components as ApplyGlobalSmoothing but with the rigid values; the brain blend is not
    /// touched.
    /// </summary>
    private void ApplyRigidSmoothing()
    {
        if (cinemachineCamera != null)
        {
            if (cinemachineCamera.GetCinemachineComponent(CinemachineCore.Stage.Body) is CinemachinePositionComposer positionComposer)
            {
                positionComposer.Damping = new Vector3(
                    Mathf.Max(0f, rigidPositionComposerDamping.x),
                    Mathf.Max(0f, rigidPositionComposerDamping.y),
                    Mathf.Max(0f, rigidPositionComposerDamping.z));
            }

            if (cinemachineCamera.GetCinemachineComponent(CinemachineCore.Stage.Aim) is CinemachineRotationComposer rotationComposer)
            {
                rotationComposer.Damping = new Vector2(
                    Mathf.Max(0f, rigidRotationComposerDamping.x),
                    Mathf.Max(0f, rigidRotationComposerDamping.y));
            }

            if (cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var groupFraming))
            {
                groupFraming.Damping = Mathf.Max(0f, rigidGroupFramingDamping);
            }
        }
    }

    /// <summary>
    /// Scales the live size once: a size of 8 with a scale of 0.75 becomes 6, which also becomes
    /// the fallback default. A size of about zero is left alone, since scaling it would give
    /// nothing usable.
    /// </summary>
    private void ApplyBaseGameplayZoomIfEnabled()
    {
        if (!applyBaseGameplayZoom)
        {
            return;
        }

        float current = GetCurrentOrthoSize();
        if (Mathf.Approximately(current, 0f))
        {
            return;
        }

        gameplayOrthoScale = Mathf.Clamp(gameplayOrthoScale, 0.3f, 1f);
        defaultOrthoSize = Mathf.Max(0.01f, current * gameplayOrthoScale);
        SetOrthoSize(defaultOrthoSize);
    }

    private void CacheGroupFramingDefaults()
    {
        RefreshCameraReferences();
        if (cinemachineCamera == null)
        {
            return;
        }

        if (!cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var groupFraming))
        {
            return;
        }

        // Captured only the first time for each camera, so a value already changed by a zoom is
        // never stored as the default, and a camera switched to gets defaults of its own.
        if (groupFraming != defaultGroupFramingOwner)
        {
            defaultGroupFramingOwner = groupFraming;
            hasDefaultGroupFramingRange = hasDefaultGroupFramingSize = false;
        }

        if (!hasDefaultGroupFramingRange)
        {
            defaultGroupFramingOrthoSizeRange = groupFraming.OrthoSizeRange;
            hasDefaultGroupFramingRange = true;
        }

        if (!hasDefaultGroupFramingSize)
        {
            defaultGroupFramingSize = groupFraming.FramingSize;
            hasDefaultGroupFramingSize = true;
        }
    }

    /// <summary>
    /// Writes the snapshot onto whichever camera is live now; it does nothing until a snapshot
    /// exists.
    /// </summary>
    private void RestoreGroupFramingDefaults()
    {
        if (!hasDefaultGroupFramingRange)
        {
            return;
        }

        RefreshCameraReferences();
        if (cinemachineCamera == null)
        {
            return;
        }

        if (!cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var groupFraming))
        {
            return;
        }

        if (hasDefaultGroupFramingRange)
        {
            groupFraming.OrthoSizeRange = defaultGroupFramingOrthoSizeRange;
        }

        if (hasDefaultGroupFramingSize)
        {
            groupFraming.FramingSize = defaultGroupFramingSize;
        }
    }

    /// <summary>
    /// Order: an orthographic output camera's size, then the midpoint of the group framing range
    /// (so [4, 8] gives 6), then the lens or the cached default.
    /// </summary>
    private float GetCurrentZoomSize()
    {
        RefreshCameraReferences();
        if (outputCamera != null && outputCamera.orthographic)
        {
            return outputCamera.orthographicSize;
        }

        if (integrateWithGroupFraming
            && cinemachineCamera != null
            && cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var groupFraming))
        {
            return (groupFraming.OrthoSizeRange.x + groupFraming.OrthoSizeRange.y) * 0.5f;
        }

        return GetCurrentOrthoSize();
    }

    /// <summary>
    /// Re-resolves the camera first so the component found belongs to the camera that is currently
    /// live.
    /// </summary>
    private bool TryGetGroupFraming(out CinemachineGroupFraming groupFraming)
    {
        groupFraming = null;
        RefreshCameraReferences();
        if (cinemachineCamera == null)
        {
            return false;
        }

        return cinemachineCamera.TryGetComponent(out groupFraming);
    }

    /// <summary>
    /// Shifts both ends of the snapshot range by the offset: [4, 8] with −0.9 gives [3.1, 7.1]. The
    /// minimum is floored at 0.01 and the maximum is kept at or above the minimum.
    /// </summary>
    private void ApplyGroupFramingRangeOffset(float offset)
    {
        if (!hasDefaultGroupFramingRange)
        {
            return;
        }

        if (!TryGetGroupFraming(out var groupFraming))
        {
            return;
        }

        float min = Mathf.Max(0.01f, defaultGroupFramingOrthoSizeRange.x + offset);
        float max = Mathf.Max(min, defaultGroupFramingOrthoSizeRange.y + offset);
        groupFraming.OrthoSizeRange = new Vector2(min, max);
    }

    /// <summary>
    /// Offsets from the snapshot rather than the live value, so repeated calls within a zoom do not
    /// compound; the result is floored at 0.01.
    /// </summary>
    private void ApplyGroupFramingSizeOffset(float offset)
    {
        if (!hasDefaultGroupFramingSize)
        {
            return;
        }

        if (!TryGetGroupFraming(out var groupFraming))
        {
            return;
        }

        groupFraming.FramingSize = Mathf.Max(0.01f, defaultGroupFramingSize + offset);
    }

    /// <summary>
    /// Inverse of ApplyGroupFramingSizeOffset; it reports 0 when there is no snapshot or no
    /// component, and the floor there means a large negative offset reads back smaller than it was
    /// set.
    /// </summary>
    private float GetCurrentGroupFramingSizeOffset()
    {
        if (!hasDefaultGroupFramingSize)
        {
            return 0f;
        }

        if (!TryGetGroupFraming(out var groupFraming))
        {
            return 0f;
        }

        return groupFraming.FramingSize - defaultGroupFramingSize;
    }

    private bool ShouldUseAccumulatedFramingZoom()
    {
        return integrateWithGroupFraming && useFramingSizeBiasForZoom;
    }

    /// <summary>
    /// Relative mode adds the delta to the start size and absolute mode uses the fixed size; either
    /// result is floored at 0.01 and then clamped into the live framing range, so a start of 3.5
    /// with −0.9 and a range of [4, 8] yields 4.
    /// </summary>
    private float ResolveTargetZoomSize(float startSize, float absoluteTargetSize, float relativeDelta)
    {
        float resolved = useRelativeZoom
            ? startSize + relativeDelta
            : absoluteTargetSize;

        resolved = Mathf.Max(0.01f, resolved);

        if (integrateWithGroupFraming
            && cinemachineCamera != null
            && cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var groupFraming))
        {
            resolved = Mathf.Clamp(resolved, groupFraming.OrthoSizeRange.x, groupFraming.OrthoSizeRange.y);
        }

        return resolved;
    }

    /// <summary>
    /// With group framing, both ends of the range are set to the same value, which pins the framed
    /// size; otherwise the lens is written directly.
    /// </summary>
    private void SetZoomSize(float size)
    {
        size = Mathf.Max(0.01f, size);
        RefreshCameraReferences();

        if (integrateWithGroupFraming
            && cinemachineCamera != null
            && cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var groupFraming))
        {
            groupFraming.OrthoSizeRange = new Vector2(size, size);
            return;
        }

        SetOrthoSize(size);
    }

    /// <summary>
    /// The offset is built from the camera's own right and up vectors, so the shake moves across
    /// the screen, and the previous frame's offset is removed first.
    /// </summary>
    private void ApplyShakeOffset()
    {
        RefreshCameraReferences();
        if (outputCamera == null)
        {
            return;
        }

        if (hasAppliedOutputShakeOffset)
        {
            outputCamera.transform.position -= appliedOutputShakeOffset;
            appliedOutputShakeOffset = Vector3.zero;
            hasAppliedOutputShakeOffset = false;
        }

        var worldShakeOffset = outputCamera.transform.right * currentShakeOffset.x
                               + outputCamera.transform.up * currentShakeOffset.y;
        outputCamera.transform.position += worldShakeOffset;
        appliedOutputShakeOffset = worldShakeOffset;
        hasAppliedOutputShakeOffset = true;
    }

    /// <summary>
    /// The bookkeeping is reset even when no output camera is found, so a later apply does not
    /// subtract a stale offset.
    /// </summary>
    private void ClearShakeOffset()
    {
        RefreshCameraReferences();

        if (outputCamera != null && hasAppliedOutputShakeOffset)
        {
            outputCamera.transform.position -= appliedOutputShakeOffset;
        }

        appliedOutputShakeOffset = Vector3.zero;
        hasAppliedOutputShakeOffset = false;
        currentShakeOffset = Vector3.zero;
    }

    /// <summary>
    /// Blends each member's weight from its baseline toward baseline × multiplier. With a baseline
    /// of 1 and focus 0.5, the victim goes to 2 (toward 3) and the others to 0.6 (toward 0.2);
    /// members without a baseline are recorded first.
    /// </summary>
    private void SetGroupFocus(Transform victim, float focus01)
    {
        if (targetGroup == null || victim == null)
        {
            return;
        }

        focus01 = Mathf.Clamp01(focus01);

        for (int i = 0; i < targetGroup.Targets.Count; i++)
        {
            var target = targetGroup.Targets[i];
            if (target.Object == null)
            {
                continue;
            }

            if (!defaultsByTarget.TryGetValue(target.Object, out var defaults))
            {
                defaults = new TargetDefaults { Weight = target.Weight, Radius = target.Radius };
                defaultsByTarget[target.Object] = defaults;
            }

            bool isVictim = target.Object == victim;
            float desiredWeight = defaults.Weight * (isVictim ? victimWeightMultiplier : othersWeightMultiplier);

            target.Weight = Mathf.Lerp(defaults.Weight, desiredWeight, focus01);
            // The changed target is assigned back into the group's list so the new weight is
            // stored there.
            targetGroup.Targets[i] = target;
        }
    }

    /// <summary>
    /// Restores weight and radius only for members with a recorded baseline; others keep their
    /// current values.
    /// </summary>
    private void RestoreGroupDefaults()
    {
        if (targetGroup == null)
        {
            return;
        }

        for (int i = 0; i < targetGroup.Targets.Count; i++)
        {
            var target = targetGroup.Targets[i];
            if (target.Object == null)
            {
                continue;
            }

            if (defaultsByTarget.TryGetValue(target.Object, out var defaults))
            {
                target.Weight = defaults.Weight;
                target.Radius = defaults.Radius;
                targetGroup.Targets[i] = target;
            }
        }
    }

    /// <summary>
    /// Per-target baseline kept in defaultsByTarget; only the weight is changed during focus, but
    /// the radius is restored along with it.
    /// </summary>
    private struct TargetDefaults
    {
        public float Weight;
        public float Radius;
    }
}
