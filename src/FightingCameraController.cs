using System.Collections;
using UnityEngine;
using Unity.Cinemachine;

/// <summary>
/// Fighting-game camera controller for CinemachineTargetGroup-based setups.
///
/// ── Position ─────────────────────────────────────────────────────────────
/// At Start(), a dynamic "pan-bias" transform (named [FCC_PanBias]) is
/// created as a child of this GameObject and added to the target group with
/// the highest assigned weight. The camera's existing Cinemachine rig
/// (GroupFraming → PositionControl → Noise) continues to own final screen
/// positioning exactly as before — we are merely replacing what centroid that
/// rig targets, without touching any Cinemachine internal values.
///
/// ── Base Zoom ─────────────────────────────────────────────────────────────
/// Ortho size is driven by horizontal player separation through a nonlinear
/// response curve (zoomCurveExponent). Zoom is applied via the Cinemachine 3
/// CinemachineCamera.Lens.OrthographicSize, or by modifying the
/// GroupFraming OrthoSize range when useGroupFramingForBaseZoom is enabled. A
/// hysteresis-gated, spring-filtered update prevents hitching on teleports.
///
/// ── Hit Zoom ──────────────────────────────────────────────────────────────
/// This script also exposes its own optional impulse coroutine that works
/// independently of CinemachineDamageZoomController, applying a direct ortho
/// size offset on top of the natural base zoom that recovers smoothly.
/// Both paths can be active simultaneously — use whichever suits your setup.
///
/// ── Required Scene Setup ─────────────────────────────────────────────────
///   MainCamera   → CinemachineBrain (OutputCamera = actual Camera)
///   CM Camera    → CinemachineCamera
///                   ├─ CinemachineGroupFraming
///                   ├─ CinemachinePositionControl
///                   └─ CinemachineBasicMultiChannelPerlin (Noise)
///   TargetGroup  → CinemachineTargetGroup  (Follow = this group)
///   Players      → QubicPlayer prefab      (tagged "Player", have PlayerController)
/// </summary>
[DefaultExecutionOrder(-100)] // Run before Cinemachine's LateUpdate
public class FightingCameraController : MonoBehaviour
{
    // ─────────────────────────────────────────────────────────────────
    //  INSPECTOR — References
    // ─────────────────────────────────────────────────────────────────

    [Header("References")]
    [Tooltip("The existing CinemachineTargetGroup. Auto-resolved from the scene if empty. " +
             "The Cinemachine Camera's Follow target should remain set to this group.")]
    [SerializeField] private CinemachineTargetGroup targetGroup;

    [Tooltip("Auto-resolved from CinemachineBrain if left empty.")]
    [SerializeField] private CinemachineCamera cinemachineCamera;

    [Tooltip("Auto-resolved from CinemachineBrain if left empty.")]
    [SerializeField] private Camera outputCamera;

    [Tooltip("Player 1 root Transform. Auto-detected by tag+PlayerController index if empty.")]
    [SerializeField] private Transform player1Transform;

    [Tooltip("Player 2 root Transform. Auto-detected by tag+PlayerController index if empty.")]
    [SerializeField] private Transform player2Transform;

    // ─────────────────────────────────────────────────────────────────
    //  INSPECTOR — Pan Bias / TargetGroup Integration
    // ─────────────────────────────────────────────────────────────────

    [Header("Pan Bias Target (Target Group Integration)")]
    [Tooltip("Weight assigned to the auto-created pan-bias target inside the TargetGroup.\n" +
             "Must be much larger than combined player weights so the group centroid\n" +
             "tracks our spring position. Default 15 works well when player weights = 1.\n" +
             "Raise if your players have higher weights in the TargetGroup.")]
    [SerializeField] private float panBiasWeight = 15f;

    [Tooltip("Fixed world-space Y for the anchor. Fighting games rarely need vertical panning.")]
    [SerializeField] private float cameraY = 0f;

    [Tooltip("When enabled, sets CinemachineGroupFraming.Damping to 0 every frame.\n" +
             "Recommended ON — the critically damped spring already handles all position\n" +
             "smoothing. Leaving GroupFraming damping > 0 adds a second smoothing pass\n" +
             "which makes the camera feel sluggish and harder to tune.")]
    [SerializeField] private bool disableGroupFramingDamping = true;

    [Tooltip("When true, zoom is applied through CinemachineGroupFraming's OrthoSizeRange " +
             "(compatible with GroupFraming setups). When false, drives the lens ortho size " +
             "directly — simpler and more predictable.")]
    [SerializeField] private bool useGroupFramingForBaseZoom;

    // ─────────────────────────────────────────────────────────────────
    //  INSPECTOR — Stage Bounds
    // ─────────────────────────────────────────────────────────────────

    [Header("Stage Bounds")]
    [Tooltip("World-space X of the left stage wall. Camera frustum will never cross this.")]
    [SerializeField] private float stageLeftBound  = -12f;

    [Tooltip("World-space X of the right stage wall. Camera frustum will never cross this.")]
    [SerializeField] private float stageRightBound =  12f;

    [Tooltip("Fixed world-space Z for the anchor (2D orthographic plane).")]
    [SerializeField] private float cameraZ = -10f;

    // ─────────────────────────────────────────────────────────────────
    //  INSPECTOR — Player Framing Padding
    // ─────────────────────────────────────────────────────────────────

    [Header("Player Framing — Padding")]
    [Tooltip("World-unit breathing room added BEHIND each player (opposite their facing " +
             "direction). Prevents edge-clipping after a dash away.")]
    [SerializeField] private float behindPadding = 3.8f;

    [Tooltip("World-unit space added IN FRONT of each player (their facing direction). " +
             "Typically smaller — players look into available space.")]
    [SerializeField] private float frontPadding  = 1.5f;

    [Tooltip("Minimum half-width of the computed view bounds. " +
             "Prevents an extreme close-up when players physically stack on top of each other.")]
    [SerializeField] private float minHalfViewWidth = 4.5f;

    [Tooltip("When true, reads facing from Transform.localScale.x sign (positive = right). " +
             "When false, call SetPlayerFacing() from your PlayerController.")]
    [SerializeField] private bool autoDetectFacingFromScale = true;

    // ─────────────────────────────────────────────────────────────────
    //  INSPECTOR — Pan Smoothing (Critically Damped Spring)
    // ─────────────────────────────────────────────────────────────────

    [Header("Pan Smoothing — Critically Damped Spring")]
    [Tooltip("Spring half-life in seconds. Controls cinematic 'weight' of the camera. " +
             "~0.10–0.18 s feels responsive yet smooth; higher = heavier/sluggish.")]
    [SerializeField] private float panSmoothTime = 0.15f;

    [Tooltip("Horizontal deadzone half-width (world units). The camera target will not move " +
             "until the desired center drifts outside this band. Absorbs micro-spacing jitter.")]
    [SerializeField] private float panDeadzone = 0.25f;

    [Tooltip("Velocity cap (world units / second) on the spring. Prevents explosive snaps on " +
             "teleports or rapid side-switches; the spring will catch up gracefully instead.")]
    [SerializeField] private float maxPanVelocity = 22f;

    // ─────────────────────────────────────────────────────────────────
    //  INSPECTOR — Pan Lead (Camera Anticipation)
    // ─────────────────────────────────────────────────────────────────

    [Header("Pan Lead — Camera Anticipation")]
    [Tooltip("How far (world units) the camera leads ahead per unit/s of average player velocity.\n" +
             "0 = no lead; 0.6–1.0 gives a subtle but clearly readable anticipation effect.")]
    [SerializeField] private float panLeadStrength = 0.75f;

    [Tooltip("Spring half-life (seconds) for the pan lead offset.\n" +
             "Higher = the lead builds and decays more slowly (weightier feeling).")]
    [SerializeField] private float panLeadSmoothTime = 0.35f;

    [Tooltip("Hard cap (world units) on the lead offset regardless of player speed.\n" +
             "Prevents the camera from panning off both players during a long dash.")]
    [SerializeField] private float panLeadMaxOffset = 2.2f;

    // ─────────────────────────────────────────────────────────────────
    //  INSPECTOR — Base Zoom
    // ─────────────────────────────────────────────────────────────────

    [Header("Base Zoom — Distance to Ortho Size")]
    [Tooltip("Minimum orthographic half-size (most zoomed-in). Reached when players are " +
             "≤ zoomMinDistance apart. Larger = less aggressive close-range zoom.")]
    [SerializeField] private float minOrthoSize =  5.0f;

    [Tooltip("Maximum orthographic half-size (most zoomed-out). Reached when players are " +
             "≥ zoomMaxDistance apart.")]
    [SerializeField] private float maxOrthoSize =  8.5f;

    [Tooltip("Padded view span (world units) at which min zoom is used.\n" +
             "Zoom is now driven by the facing-padded view bounds width, not raw separation,\n" +
             "so behind-space is always visible in the frame.")]
    [SerializeField] private float zoomMinDistance = 9f;

    [Tooltip("Padded view span (world units) at which max zoom is used.")]
    [SerializeField] private float zoomMaxDistance = 22f;

    [Tooltip("Nonlinear exponent applied to the normalised distance before lerping zoom.\n" +
             "  1.0 = linear\n" +
             " <1.0 = zoom changes faster at close range, slower at long range\n" +
             " >1.0 = slow to widen at first, then rapidly widens at range (recommended ~1.4)")]
    [SerializeField] private float zoomCurveExponent = 1.4f;

    [Tooltip("Zoom spring half-life (seconds). Larger = softer, more gradual zoom response.\n" +
             "~0.50–0.65 s keeps the base zoom gentle while preserving hit-zoom drama.")]
    [SerializeField] private float zoomSmoothTime = 0.58f;

    [Tooltip("Hysteresis threshold (ortho units). The target zoom only updates when " +
             "the desired value changes by more than this amount. " +
             "Larger = less micro-zoom flicker.")]
    [SerializeField] private float zoomHysteresisThreshold = 0.18f;

    // ─────────────────────────────────────────────────────────────────
    //  INSPECTOR — Hit Zoom (Standalone impulse system)
    // ─────────────────────────────────────────────────────────────────

    [Header("Hit Zoom (Standalone Impulse Path)")]
    [Tooltip("Enable this script's own hit-zoom impulse system. " +
             "Set false if you rely exclusively on CinemachineDamageZoomController for " +
             "hit zoom (the two systems can coexist — damage controller adds its own " +
             "framing bias, this script adds a direct ortho offset).")]
    [SerializeField] private bool enableStandaloneHitZoom = true;

    [Tooltip("How many ortho units to zoom IN on a standard hit. Positive = zoom closer. " +
             "Scaled by the caller's intensityOverride when provided.")]
    [SerializeField] private float hitZoomIntensity = 0.55f;

    [Tooltip("Maximum cumulative hit-zoom depth. Caps combo stacking to prevent the camera " +
             "from zooming into a tight close-up during a long juggle.")]
    [SerializeField] private float maxHitZoomIntensity = 1.1f;

    [Tooltip("Time (seconds) to ease into peak impact zoom. Short = punchy. ~0.04–0.07 s.")]
    [SerializeField] private float hitZoomInTime = 0.05f;

    [Tooltip("Time (seconds) to hold the peak zoom before recovery begins. ~0.08–0.15 s.")]
    [SerializeField] private float hitZoomHoldTime = 0.12f;

    [Tooltip("Time (seconds) for the camera to smoothly return to base zoom after a hit. " +
             "Longer = more cinematic linger. ~0.75–1.0 s keeps recovery smooth.")]
    [SerializeField] private float hitZoomRecoveryTime = 0.85f;

    [SerializeField] private AnimationCurve hitZoomInCurve  = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField] private AnimationCurve hitZoomOutCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    // ─────────────────────────────────────────────────────────────────
    //  RUNTIME STATE
    // ─────────────────────────────────────────────────────────────────

    /// <summary>Singleton instance (optional use).</summary>
    public static FightingCameraController Instance { get; private set; }

    // ── Pan bias target inside TargetGroup ────────────────────────────
    private Transform panBiasTransform;
    private bool      biasRegistered = false;

    // ── Anchor spring state (world-space X) ───────────────────────────
    private float anchorX;
    private float anchorVelocityX;
    private float targetAnchorX;         // desired (deadzoned) target

    // ── Pan lead state ─────────────────────────────────────────────────
    private float rawDesiredX;
    private bool  anchorInitialized;
    private float panLeadOffset;
    private float panLeadOffsetVelocity;
    private Vector3 p1PrevPos;
    private Vector3 p2PrevPos;
    private bool  prevPosInitialized;

    // ── Zoom spring state (ortho half-size) ───────────────────────────
    private float currentOrthoSize;
    private float orthoSizeVelocity;
    private float committedTargetOrthoSize;

    // ── Hit zoom state ────────────────────────────────────────────────
    private float             hitZoomOffset;      // tracked separately; added to currentOrthoSize at apply
    private Coroutine         hitZoomCoroutine;
    private bool              hitZoomActive;
    private int               hitZoomEffectId;

    // ── Facing direction cache ────────────────────────────────────────
    // p1FacingRight starts true (face right by default).
    // p2FacingRight starts false (face left by default).
    private bool p1FacingRight = true;
    private bool p2FacingRight = false;

    // ─────────────────────────────────────────────────────────────────
    //  LIFECYCLE
    // ─────────────────────────────────────────────────────────────────

    private void Awake()
    {
        // A second instance destroys its whole GameObject, including any other components on it.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    private void Start()
    {
        ResolveReferences();
        RegisterBiasTarget();
        InitializeState();
    }

    private void LateUpdate()
    {
        // Retries setup each frame until InitializeState succeeds, which requires an output
        // camera; SetPlayerTransforms clears the flag to force a re-snap to new players.
        if (!anchorInitialized)
        {
            ResolveReferences();
            RegisterBiasTarget();
            InitializeState();
        }

        float dt = Time.deltaTime;
        // A zero dt (paused or first frame) would divide by zero in the lead velocity estimate, so
        // the whole update is skipped and the last applied state is kept.
        if (dt <= 0f) return;

        if (disableGroupFramingDamping)
            PinGroupFramingDamping();

        UpdateFacingFromScale();

        // Bounds are taken once and shared by pan and zoom so both respond to the same player
        // positions within a frame.
        Vector2 viewBounds = ComputeViewBounds();   // before UpdatePan — Update* methods only write state, never transform positions
        // Lead runs before pan because UpdatePan adds this frame's panLeadOffset to the desired
        // centre.
        UpdatePanLead(dt);
        UpdatePan(viewBounds, dt);
        // Zoom follows pan, so ClampToStage inside UpdatePan uses last frame's ortho size; the
        // one-frame lag is bounded by the zoom spring rate.
        UpdateBaseZoom(viewBounds, dt);

        ApplyCameraState();
    }

    private void OnDestroy()
    {
        UnregisterBiasTarget();
        if (Instance == this) Instance = null;
    }

    private void OnDisable()
    {
        UnregisterBiasTarget();
        // Disabling stops the hit-zoom routine, so its offset is dropped with it.
        hitZoomOffset    = 0f;
        hitZoomActive    = false;
        hitZoomCoroutine = null;
    }

    private void OnEnable()
    {
        // Re-registers after a disable; Start handles the first registration because references
        // are not resolved yet at the first OnEnable.
        if (targetGroup != null && !biasRegistered)
            RegisterBiasTarget();
    }

    // ─────────────────────────────────────────────────────────────────
    //  PUBLIC API
    // ─────────────────────────────────────────────────────────────────

    /// <summary>
    /// Call from PlayerController when facing changes (if autoDetectFacingFromScale is false).
    /// </summary>
    public void SetPlayerFacing(int playerIndex, bool facingRight)
    {
        if (playerIndex == 0) p1FacingRight = facingRight;
        else if (playerIndex == 1) p2FacingRight = facingRight;
    }

    /// <summary>
    /// Triggers the standalone hit-zoom impulse (independent of CinemachineDamageZoomController).
    /// intensityOverride = -1 uses the Inspector's hitZoomIntensity.
    /// Safe to call while a zoom is already active — new impulse stacks up to maxHitZoomIntensity.
    /// Disable via enableStandaloneHitZoom to let the damage controller own zoom exclusively.
    /// </summary>
    public void TriggerHitZoom(float intensityOverride = -1f)
    {
        if (!enableStandaloneHitZoom)
            return;

        float requested = intensityOverride >= 0f
            ? intensityOverride
            : hitZoomIntensity;

        // Stacking starts from the current offset depth, so a second hit mid-recovery deepens from
        // where the first left off; e.g. offset −0.4 plus 0.55 gives 0.95, under the 1.1 cap.
        float nextIntensity = Mathf.Clamp(
            Mathf.Abs(hitZoomOffset) + requested,
            0f,
            Mathf.Max(0.01f, maxHitZoomIntensity)
        );

        // Each trigger gets a new id; older routines compare their id and abort so only the newest
        // drives hitZoomOffset.
        hitZoomEffectId++;
        if (hitZoomCoroutine != null) StopCoroutine(hitZoomCoroutine);
        hitZoomCoroutine = StartCoroutine(HitZoomRoutine(hitZoomEffectId, nextIntensity));
    }

    /// <summary>
    /// Overrides the tracked player transforms at runtime (e.g., after dynamic spawning).
    /// </summary>
    public void SetPlayerTransforms(Transform p1, Transform p2)
    {
        player1Transform = p1;
        player2Transform = p2;
        anchorInitialized = false;
    }

    /// <summary>
    /// Snaps the anchor and zoom directly to the midpoint of two spawn positions,
    /// bypassing all springs and hit-zoom state. Call from GameManager after spawning
    /// players to ensure the camera's first rendered frame is already correctly framed.
    /// </summary>
    public void SnapToSpawnPoints(Vector3 spawn1, Vector3 spawn2)
    {
        // Bumping the effect id makes any running hit-zoom routine exit at its next check even if
        // StopCoroutine misses it.
        hitZoomEffectId++;
        if (hitZoomCoroutine != null)
        {
            StopCoroutine(hitZoomCoroutine);
            hitZoomCoroutine = null;
        }
        hitZoomOffset  = 0f;
        hitZoomActive  = false;

        // ── Anchor ────────────────────────────────────────────────────
        float midX    = (spawn1.x + spawn2.x) * 0.5f;
        // The stage clamp here uses whatever currentOrthoSize held before this call, since the new
        // size is computed below.
        float clamped = ClampToStage(midX);

        anchorX              = clamped;
        targetAnchorX        = clamped;
        rawDesiredX          = clamped;
        anchorVelocityX      = 0f;
        panLeadOffset        = 0f;
        panLeadOffsetVelocity = 0f;

        p1PrevPos            = spawn1;
        p2PrevPos            = spawn2;
        prevPosInitialized   = true;

        if (panBiasTransform != null)
            panBiasTransform.position = new Vector3(clamped, cameraY, cameraZ);

        // ── Zoom ──────────────────────────────────────────────────────
        float paddedSpan = Mathf.Abs(spawn1.x - spawn2.x)
                         + behindPadding * 2f;
        float zoomRange  = Mathf.Max(0.001f, zoomMaxDistance - zoomMinDistance);
        float zoomNorm   = Mathf.Pow(
            Mathf.Clamp01((paddedSpan - zoomMinDistance) / zoomRange),
            Mathf.Max(0.01f, zoomCurveExponent));
        float snappedSize = Mathf.Lerp(minOrthoSize, maxOrthoSize, zoomNorm);

        currentOrthoSize             = snappedSize;
        committedTargetOrthoSize     = snappedSize;
        orthoSizeVelocity            = 0f;

        // Apply immediately so the first rendered frame is already correct
        float clampedSnapSize = Mathf.Max(0.5f, snappedSize);
        if (useGroupFramingForBaseZoom)
            ApplyOrthoViaGroupFraming(clampedSnapSize);
        else
            ApplyOrthoDirect(clampedSnapSize);

        anchorInitialized = true;
    }

    /// <summary>True while an impulse hit-zoom coroutine is running.</summary>
    public bool IsHitZoomActive => hitZoomActive;

    /// <summary>
    /// Current effective ortho size (base + hit offset). Useful for external HUD or VFX scaling.
    /// </summary>
    public float CurrentOrthoSize => Mathf.Max(0.5f, currentOrthoSize + hitZoomOffset);

    // ─────────────────────────────────────────────────────────────────
    //  TARGET GROUP INTEGRATION
    // ─────────────────────────────────────────────────────────────────

    private void RegisterBiasTarget()
    {
        if (targetGroup == null) return;
        if (biasRegistered) return;

        if (panBiasTransform == null)
        {
            GameObject biasGO  = new GameObject("[FCC_PanBias]");
            // HideAndDontSave keeps the helper out of the hierarchy and out of saved scenes; it is
            // destroyed explicitly on unregister.
            biasGO.hideFlags   = HideFlags.HideAndDontSave;
            biasGO.transform.SetParent(transform, false);
            panBiasTransform = biasGO.transform;
        }

        float midX = (stageLeftBound + stageRightBound) * 0.5f;
        panBiasTransform.position = new Vector3(midX, cameraY, cameraZ);

        // The bias weight must dominate the player members so the group centroid sits near
        // anchorX; a floor of 0.01 keeps the member from being ignored with zero weight.
        targetGroup.AddMember(panBiasTransform, Mathf.Max(0.01f, panBiasWeight), 0f);
        biasRegistered = true;
    }

    private void UnregisterBiasTarget()
    {
        if (!biasRegistered) return;

        if (targetGroup != null && panBiasTransform != null)
            targetGroup.RemoveMember(panBiasTransform);

        // The member is already out of the group, so a deferred Destroy is enough; the engine
        // refuses DestroyImmediate on a child while OnDisable runs during a deactivation.
        if (panBiasTransform != null)
            Destroy(panBiasTransform.gameObject);

        panBiasTransform = null;
        biasRegistered   = false;
    }

    private void PinGroupFramingDamping()
    {
        if (cinemachineCamera == null) return;

        if (cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var gf))
        {
            // The comparison avoids writing the property every frame when already zero.
            if (!Mathf.Approximately(gf.Damping, 0f))
                gf.Damping = 0f;
        }
    }

    // ─────────────────────────────────────────────────────────────────
    //  REFERENCE AUTO-RESOLUTION
    // ─────────────────────────────────────────────────────────────────

    private void ResolveReferences()
    {
        if (targetGroup == null)
            targetGroup = FindFirstObjectByType<CinemachineTargetGroup>();

        if (cinemachineCamera == null)
            cinemachineCamera = FindFirstObjectByType<CinemachineCamera>();

        if (outputCamera == null)
        {
            var brain = FindFirstObjectByType<CinemachineBrain>();
            if (brain != null) outputCamera = brain.OutputCamera;
        }

        if (outputCamera == null)
            outputCamera = Camera.main;

        if (player1Transform == null || player2Transform == null)
            AutoFindPlayers();
    }

    private void AutoFindPlayers()
    {
        var playerGOs = GameObject.FindGameObjectsWithTag("Player");
        // Fewer than two tagged players leaves the references unset, and InitializeState falls
        // back to the stage centre.
        if (playerGOs.Length < 2) return;

        // Objects without PlayerController sort as index 0, so they may be picked ahead of player
        // 1.
        System.Array.Sort(playerGOs, (a, b) =>
        {
            int ai = a.TryGetComponent<PlayerController>(out var pa) ? pa.GetPlayerIndex() : 0;
            int bi = b.TryGetComponent<PlayerController>(out var pb) ? pb.GetPlayerIndex() : 0;
            return ai.CompareTo(bi);
        });

        if (player1Transform == null) player1Transform = playerGOs[0].transform;
        if (player2Transform == null && playerGOs.Length > 1) player2Transform = playerGOs[1].transform;
    }

    // ─────────────────────────────────────────────────────────────────
    //  INITIALISATION
    // ─────────────────────────────────────────────────────────────────
    //
    //  Called from Start and retried from LateUpdate until it succeeds
    //  (guarded by the anchorInitialized flag), since players may not
    //  exist yet depending on script ordering.

    private void InitializeState()
    {
        if (outputCamera == null) return;

        Vector2 initBounds;
        float   initialCenter;

        UpdateFacingFromScale();

        if (player1Transform != null && player2Transform != null)
        {
            initBounds    = ComputeViewBounds();
            // The clamp reads the frustum width from currentOrthoSize, which is still zero at the
            // first initialisation, so the size for these bounds is set first.
            currentOrthoSize = ComputeDesiredOrthoSize(initBounds.y - initBounds.x);
            initialCenter = ClampToStage((initBounds.x + initBounds.y) * 0.5f);
        }
        else
        {
            initialCenter = (stageLeftBound + stageRightBound) * 0.5f;
        }

        // ── Anchor ────────────────────────────────────────────────────
        anchorX           = initialCenter;
        targetAnchorX     = initialCenter;
        rawDesiredX       = initialCenter;
        anchorVelocityX   = 0f;
        panLeadOffset         = 0f;
        panLeadOffsetVelocity = 0f;

        if (player1Transform != null) p1PrevPos = player1Transform.position;
        if (player2Transform != null) p2PrevPos = player2Transform.position;
        prevPosInitialized  = true;

        if (panBiasTransform != null)
            panBiasTransform.position = new Vector3(initialCenter, cameraY, cameraZ);

        // ── Zoom ──────────────────────────────────────────────────────
        Vector2 zoomBounds = (player1Transform != null && player2Transform != null)
            ? ComputeViewBounds()
            : new Vector2(initialCenter - minHalfViewWidth, initialCenter + minHalfViewWidth);

        float snappedSize = ComputeDesiredOrthoSize(zoomBounds.y - zoomBounds.x);
        currentOrthoSize          = snappedSize;
        committedTargetOrthoSize  = snappedSize;
        orthoSizeVelocity         = 0f;
        hitZoomOffset             = 0f;

        anchorInitialized = true;
    }

    // ─────────────────────────────────────────────────────────────────
    //  VIEW BOUNDS
    //
    //  Facing-padded bounds: each player pad varies by their facing.
    //  P1 behind-pad is applied in the opposite direction of P1's facing.
    // ─────────────────────────────────────────────────────────────────

    private Vector2 ComputeViewBounds()
    {
        if (player1Transform == null || player2Transform == null)
        {
            float fallbackCenter = (stageLeftBound + stageRightBound) * 0.5f;
            return new Vector2(
                fallbackCenter - minHalfViewWidth,
                fallbackCenter + minHalfViewWidth);
        }

        float p1X = player1Transform.position.x;
        float p2X = player2Transform.position.x;

        // Sign helpers: 1 = facing right, -1 = facing left
        float s1  = p1FacingRight ?  1f : -1f;
        float s2  = p2FacingRight ?  1f : -1f;

        // Pads per player
        float p1Front  = p1X + s1 * frontPadding;
        // Behind pad goes opposite facing: a right-facing P1 at x 0 yields front 1.5 and behind
        // −3.8.
        float p1Behind = p1X - s1 * behindPadding;
        float p2Front  = p2X + s2 * frontPadding;
        float p2Behind = p2X - s2 * behindPadding;

        float leftBound  = Mathf.Min(p1Front, p1Behind, p2Front, p2Behind);
        float rightBound = Mathf.Max(p1Front, p1Behind, p2Front, p2Behind);

        float center    = (leftBound + rightBound) * 0.5f;
        // The minimum half-width keeps the zoom and pan from tightening when the players overlap;
        // the center is unaffected.
        float halfWidth = Mathf.Max((rightBound - leftBound) * 0.5f, minHalfViewWidth);

        return new Vector2(center - halfWidth, center + halfWidth);
    }

    // ─────────────────────────────────────────────────────────────────
    //  POSITION UPDATE
    //
    //  Deadzone: the target only moves when the raw desired center
    //  drifts outside ±panDeadzone of the current target.
    //  Spring: critically damped (Unity SmoothDamp closed-form) gives
    //  smooth, predictable motion with zero overshoot.
    // ─────────────────────────────────────────────────────────────────

    private void UpdatePan(Vector2 viewBounds, float dt)
    {
        rawDesiredX = (viewBounds.x + viewBounds.y) * 0.5f + panLeadOffset;

        // Apply deadzone: hold currentTarget until desired drifts outside band
        float rawDelta = rawDesiredX - targetAnchorX;
        if (Mathf.Abs(rawDelta) > panDeadzone)
        {
            // The new target stops half a deadzone short of the desired point, leaving slack on
            // the trailing side: with panDeadzone 0.25 and desired 3.0 from target 2.0, the target
            // becomes 2.875, so a 0.125 reversal does not re-trigger a move.
            targetAnchorX = rawDesiredX - Mathf.Sign(rawDelta) * panDeadzone * 0.5f;
        }

        // The deadzoned target is stored unclamped and clamped only here, so as the zoom changes
        // the frustum half-width the wall limit is re-evaluated every frame against the current
        // ortho size.
        float clampedTarget = ClampToStage(targetAnchorX);

        CritDampedSpringF(ref anchorX, ref anchorVelocityX,
            clampedTarget, panSmoothTime, maxPanVelocity, dt);
    }

    private void UpdatePanLead(float dt)
    {
        // Without both players or prior positions, this frame only records positions so the next
        // frame's velocity does not span a gap.
        if (!prevPosInitialized || player1Transform == null || player2Transform == null)
        {
            if (player1Transform != null) p1PrevPos = player1Transform.position;
            if (player2Transform != null) p2PrevPos = player2Transform.position;
            prevPosInitialized = true;
            return;
        }

        // Velocity is finite-differenced from last frame's positions; a teleport produces a huge
        // value, which the clamp below limits to panLeadMaxOffset.
        float p1Vel = (player1Transform.position.x - p1PrevPos.x) / dt;
        float p2Vel = (player2Transform.position.x - p2PrevPos.x) / dt;
        float avgVel = (p1Vel + p2Vel) * 0.5f;

        float rawOffset = Mathf.Clamp(avgVel * panLeadStrength, -panLeadMaxOffset, panLeadMaxOffset);

        // The lead spring's velocity cap is three times the maximum offset, so the lead can sweep
        // its full range in roughly a third of a second at most.
        CritDampedSpringF(ref panLeadOffset, ref panLeadOffsetVelocity,
            rawOffset, panLeadSmoothTime, panLeadMaxOffset * 3f, dt);

        p1PrevPos = player1Transform.position;
        p2PrevPos = player2Transform.position;
    }

    // ─────────────────────────────────────────────────────────────────
    //  BASE ZOOM UPDATE
    // ─────────────────────────────────────────────────────────────────

    private void UpdateBaseZoom(Vector2 viewBounds, float dt)
    {
        float paddedSpan = viewBounds.y - viewBounds.x;
        float desired    = ComputeDesiredOrthoSize(paddedSpan);

        // Hysteresis: only commit a new target when desired differs significantly
        float delta = Mathf.Abs(desired - committedTargetOrthoSize);
        // Small changes in desired size are ignored; with threshold 0.18 a desired change from
        // 6.00 to 6.15 leaves the target at 6.00, preventing micro-zoom flicker from footsies
        // spacing.
        if (delta > zoomHysteresisThreshold)
            committedTargetOrthoSize = desired;

        CritDampedSpringF(ref currentOrthoSize, ref orthoSizeVelocity,
            committedTargetOrthoSize, zoomSmoothTime, float.MaxValue, dt);

        // The hard clamp keeps the base size inside the configured range even if the spring is
        // mid-flight; hit offset is added later and may take the effective size below
        // minOrthoSize.
        currentOrthoSize = Mathf.Clamp(currentOrthoSize, minOrthoSize, maxOrthoSize);
    }

    private float ComputeDesiredOrthoSize(float paddedSpan = -1f)
    {
        float span;

        if (paddedSpan >= 0f)
        {
            // The span is floored at the minimum view width so stacked players use the same value
            // as ComputeViewBounds would produce.
            span = Mathf.Max(paddedSpan, minHalfViewWidth * 2f);
        }
        else if (player1Transform != null && player2Transform != null)
        {
            span = Mathf.Abs(player1Transform.position.x - player2Transform.position.x);
        }
        else
        {
            // With no span argument and no players, the midpoint of the zoom range is used.
            return (minOrthoSize + maxOrthoSize) * 0.5f;
        }

        float range = Mathf.Max(0.001f, zoomMaxDistance - zoomMinDistance);
        // With defaults (9 to 22, exponent 1.4) a padded span of 15.5 gives t = 0.5, then 0.5^1.4
        // ≈ 0.38, so size ≈ 5.0 + 3.5 × 0.38 ≈ 6.33.
        float t     = Mathf.Clamp01((span - zoomMinDistance) / range);

        // Apply nonlinear response curve
        t = Mathf.Pow(t, Mathf.Max(0.01f, zoomCurveExponent));

        return Mathf.Lerp(minOrthoSize, maxOrthoSize, t);
    }

    // ─────────────────────────────────────────────────────────────────
    //  APPLY CAMERA STATE
    // ─────────────────────────────────────────────────────────────────

    private void ApplyCameraState()
    {
        if (panBiasTransform != null)
            panBiasTransform.position = new Vector3(anchorX, cameraY, cameraZ);

        float effectiveSize = Mathf.Max(0.5f, currentOrthoSize + hitZoomOffset);

        if (useGroupFramingForBaseZoom)
            ApplyOrthoViaGroupFraming(effectiveSize);
        else
            ApplyOrthoDirect(effectiveSize);
    }

    private void ApplyOrthoDirect(float size)
    {
        // Cinemachine 3 — set via CinemachineCamera.Lens
        if (cinemachineCamera != null)
        {
            var lens = cinemachineCamera.Lens;
            lens.OrthographicSize = size;
            cinemachineCamera.Lens = lens;
        }

        // Also set the physical Camera for rendering
        if (outputCamera != null && outputCamera.orthographic)
            outputCamera.orthographicSize = size;
    }

    private void ApplyOrthoViaGroupFraming(float size)
    {
        if (cinemachineCamera != null &&
            cinemachineCamera.TryGetComponent<CinemachineGroupFraming>(out var gf))
        {
            // Use a tight range centered on the desired size
            float rangeLow  = Mathf.Max(0.01f, size - 0.01f);
            float rangeHigh = rangeLow + 0.02f;
            gf.OrthoSizeRange = new Vector2(rangeLow, rangeHigh);
            return;
        }

        // Fallback: no GroupFraming component → drive lens directly
        ApplyOrthoDirect(size);
    }

    // ─────────────────────────────────────────────────────────────────
    //  STANDALONE HIT ZOOM IMPULSE
    //
    //  Drives hitZoomOffset, which is added on top of the base ortho
    //  size when the camera state is applied. Separate from
    //  CinemachineDamageZoomController impulses, which modify framing.
    // ─────────────────────────────────────────────────────────────────

    private IEnumerator HitZoomRoutine(int effectId, float intensity)
    {
        hitZoomActive = true;
        // Starting from the current offset avoids a visible pop when a new hit interrupts an
        // earlier one.
        float startOffset = hitZoomOffset;
        float peakOffset  = -Mathf.Abs(intensity); // negative = zoom IN

        // ── Phase 1: Ease in ──────────────────────────────────────────
        float inDuration = Mathf.Max(0.001f, hitZoomInTime);
        float t = 0f;
        while (t < inDuration)
        {
            // The same id check in every phase releases the active flag; the coroutine handle is
            // left to the newer routine that replaced it.
            if (effectId != hitZoomEffectId) { hitZoomActive = false; yield break; }
            float norm   = Mathf.Clamp01(t / inDuration);
            float curved = hitZoomInCurve != null ? hitZoomInCurve.Evaluate(norm) : norm;
            hitZoomOffset = Mathf.Lerp(startOffset, peakOffset, curved);
            yield return null;
            // Unscaled time keeps the impulse timing unchanged during hit-stop or slow-motion that
            // alters timeScale.
            t += Time.unscaledDeltaTime;
        }
        hitZoomOffset = peakOffset;

        // ── Phase 2: Hold ─────────────────────────────────────────────
        float holdDuration = Mathf.Max(0f, hitZoomHoldTime);
        t = 0f;
        while (t < holdDuration)
        {
            if (effectId != hitZoomEffectId) { hitZoomActive = false; yield break; }
            yield return null;
            t += Time.unscaledDeltaTime;
        }

        // ── Phase 3: Recover ──────────────────────────────────────────
        float outDuration = Mathf.Max(0.001f, hitZoomRecoveryTime);
        float outStart    = hitZoomOffset;
        t = 0f;
        while (t < outDuration)
        {
            if (effectId != hitZoomEffectId) { hitZoomActive = false; yield break; }
            float norm   = Mathf.Clamp01(t / outDuration);
            float curved = hitZoomOutCurve != null ? hitZoomOutCurve.Evaluate(norm) : norm;
            hitZoomOffset = Mathf.Lerp(outStart, 0f, curved);
            yield return null;
            t += Time.unscaledDeltaTime;
        }

        hitZoomOffset  = 0f;
        hitZoomActive  = false;
        hitZoomCoroutine = null;
    }

    // ─────────────────────────────────────────────────────────────────
    //  FACING DETECTION
    // ─────────────────────────────────────────────────────────────────

    private void UpdateFacingFromScale()
    {
        if (!autoDetectFacingFromScale) return;

        if (player1Transform != null)
            p1FacingRight = player1Transform.localScale.x >= 0f;

        // Zero scale counts as facing right.
        if (player2Transform != null)
            p2FacingRight = player2Transform.localScale.x >= 0f;
    }

    // ─────────────────────────────────────────────────────────────────
    //  CLAMPING HELPERS
    // ─────────────────────────────────────────────────────────────────

    /// <summary>
    /// Clamps desiredX so the camera's horizontal frustum stays within
    /// [stageLeftBound, stageRightBound].
    /// halfWidth = currentOrthoSize * aspectRatio
    /// </summary>
    private float ClampToStage(float desiredX)
    {
        float aspect    = GetAspectRatio();
        // Uses the base size only; the hit-zoom offset is negative (zoom in), so the effective
        // frustum is never wider than this and stays inside the walls.
        float halfWidth = currentOrthoSize * aspect;
        float minX      = stageLeftBound  + halfWidth;
        float maxX      = stageRightBound - halfWidth;

        // Guard against stage narrower than camera (centre the frustum)
        if (minX >= maxX)
            return (stageLeftBound + stageRightBound) * 0.5f;

        return Mathf.Clamp(desiredX, minX, maxX);
    }

    // ─────────────────────────────────────────────────────────────────
    //  CRITICALLY DAMPED SPRING SOLVER
    //
    //  Ported from Unity's SmoothDamp closed-form algorithm.
    //  smoothTime = half-life time constant.
    //  Zero overshoot guaranteed (critical damping).
    // ─────────────────────────────────────────────────────────────────

    private static void CritDampedSpringF(
        ref float current, ref float velocity,
        float target, float smoothTime, float maxVelocity, float dt)
    {
        smoothTime = Mathf.Max(0.0001f, smoothTime);
        // omega = 2 / smoothTime; with smoothTime 0.15 and dt 1/60, x ≈ 0.222 and exp ≈ 0.80, so
        // about 20% of the remaining error is removed this frame before velocity is applied.
        float omega = 2f / smoothTime;
        float x     = omega * dt;
        // Padé approximation of exp(−x) — same coefficients as Unity's SmoothDamp
        float exp   = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);

        // Working in offset-from-target form means the result depends only on the error, so moving
        // the target (deadzone commit, stage clamp) never causes a jump in current.
        float change   = current - target;
        float temp     = (velocity + omega * change) * dt;

        velocity = Mathf.Clamp((velocity - omega * temp) * exp,
                                -maxVelocity, maxVelocity);

        // The clamp limits only the velocity carried into the next frame; this frame's position
        // step is not capped, so a large target jump can still move current far in one call.
        current  = target + (change + temp) * exp;
    }

    // ─────────────────────────────────────────────────────────────────
    //  UTILITY
    // ─────────────────────────────────────────────────────────────────

    private float GetAspectRatio()
    {
        // The default aspect is used only when no output camera resolved.
        if (outputCamera != null) return outputCamera.aspect;
        return 16f / 9f;
    }
}
