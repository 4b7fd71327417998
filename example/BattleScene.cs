// The battle scene: the match on GameTimer ticks, the seven fighter prefabs it spawns, their HUD,
// the stages, the camera rig, hit effects and the pause menu.
using System.Collections.Generic;
using TMPro;
using UI.SceneManagement;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

public static partial class Scenes
{
    // Stands in for the fighters' attack clips, which the Animator stand-in does not play: their
    // keyframes switch the sword's hitbox collider on while the swing is out (AttackActive) and
    // give it the type of the swing (a plain, partly charged or fully charged attack clip).
    public class AttackClips : MonoBehaviour
    {
        /// <summary>
        /// Trigger collider on the fighter's Hitbox child. It is created disabled, and the
        /// collider's enabled flag is the only switch this class uses to let the sword hit.
        /// </summary>
        public Collider2D hitbox;
        /// <summary>
        /// PlayerHitbox on the same Hitbox child. Its hitboxType field is rewritten on every frame
        /// from the state machine's charge flags.
        /// </summary>
        public PlayerHitbox sword;
        /// <summary>
        /// Fetched in Awake from this same GameObject, so AttackClips must sit on the fighter root
        /// beside PlayerStateMachine. BuildBattle adds both to each fighter prefab.
        /// </summary>
        private PlayerStateMachine machine;

        private void Awake()
        {
            // If no PlayerStateMachine is on this object, this is null and Update cannot read the
            // state, so the two components must stay together.
            machine = GetComponent<PlayerStateMachine>();
        }

        private void Update()
        {
            // The collider is on for exactly as long as the state is AttackActive and off in every
            // other state. It is reassigned every frame, so anything else that toggles it is
            // overridden on the next Update.
            hitbox.enabled = machine.CurrentState == PlayerState.AttackActive;
            // A full charge wins: if AttackFullyCharged is true the type is Charged, whatever
            // IsCharging says. Otherwise IsCharging gives PartialCharge, and neither flag gives
            // Normal. The write happens every frame, even when the value has not changed.
            Set(sword, "hitboxType", machine.AttackFullyCharged ? HitboxType.Charged : machine.IsCharging ? HitboxType.PartialCharge : HitboxType.Normal);
        }
    }

    /// <summary>
    /// Objects are built in dependency order. Each component that another takes as a field is
    /// created first, so the targetGroup, camera, brain, spawn points, canvas texts and fighter
    /// prefabs exist before the components that receive them.
    /// </summary>
    static void BuildBattle()
    {
        Add<GameTimer>(Obj("GameTimer"));
        var events = Obj("EventSystem");
        var eventSystem = Add<EventSystem>(events);
        // The UI module's move action is bound to the gameplay Move action. The input that moves a
        // fighter therefore also moves the selection in the pause menu.
        Add<InputSystemUIInputModule>(events, ("move", InputActionReference.Create(Controls.FindAction("GameplayControls/Move"))));

        var cameraObject = Obj("Main Camera");
        // The MainCamera tag makes this the camera Camera.main returns, which Host.Look reads to
        // print the camera's position and size.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 1f, -10f);
        // An orthographic size of 6 shows 12 world units vertically. It matches the
        // OrthographicSize in the CinemachineCamera's lens below.
        var camera = Add<Camera>(cameraObject, ("orthographic", true), ("orthographicSize", 6f));
        var brain = Add<CinemachineBrain>(cameraObject);
        var leftWall = Obj("Left Wall");
        // The walls sit at x = -12.5 and 12.5, 25 units apart and well outside the spawn points at
        // -4 and 4. They are handed to lockInvisibleWalls on the camera object.
        leftWall.transform.position = new Vector3(-12.5f, 0f, 0f);
        Add<BoxCollider2D>(leftWall);
        var rightWall = Obj("Right Wall");
        rightWall.transform.position = new Vector3(12.5f, 0f, 0f);
        Add<BoxCollider2D>(rightWall);
        Add<lockInvisibleWalls>(cameraObject, ("wall1", leftWall), ("wall2", rightWall));
        var group = Obj("Target Group");
        var targetGroup = Add<CinemachineTargetGroup>(group);
        // One CinemachineTargetGroup is shared by this manager, FightingCameraController,
        // CinemachineDamageZoomController and PlayerSpawner. The virtual camera also follows its
        // transform.
        Add<CameraTargetGroupManager>(group, ("targetGroup", targetGroup), ("targetRadius", 3f));
        var virtualCamera = Obj("CinemachineCamera");
        virtualCamera.transform.position = new Vector3(0f, 1f, -10f);
        // The output camera is orthographic, so the lens's orthographic size and clip planes are
        // the values that apply, and the size of 6 equals the output camera's. Follow is the
        // target group's transform, so the camera tracks the group rather than any single fighter.
        var cinemachineCamera = Add<CinemachineCamera>(virtualCamera, ("Lens", new LensSettings { FieldOfView = 40f, OrthographicSize = 6f, NearClipPlane = 0.1f, FarClipPlane = 5000f }), ("Follow", group.transform));
        Add<CinemachineGroupFraming>(virtualCamera);
        Add<CinemachinePositionComposer>(virtualCamera);
        Add<CinemachineBasicMultiChannelPerlin>(virtualCamera);
        Add<FightingCameraController>(virtualCamera, ("targetGroup", targetGroup), ("cinemachineCamera", cinemachineCamera), ("outputCamera", camera), ("autoDetectFacingFromScale", false));
        Add<CinemachineDamageZoomController>(virtualCamera, ("cinemachineCamera", cinemachineCamera), ("targetGroup", targetGroup), ("cinemachineBrain", brain), ("outputCamera", camera));
        Add<ScreenShakeManager>(Obj("ScreenShakeManager"));
        var anchor = Add<CameraAnchor>(Obj("CameraAnchor"));

        // Each stage name builds its asset names, such as "Breadwinner Sky" and "Breadwinner
        // Skyline". Index i here is stage i in the stages array handed to StageAssetController.
        string[] stageNames = { "Shape Slasher", "CMII Cityscape", "Lab Smackdown", "Breadwinner", "Rhythm Heights" };
        var stageRoot = Obj("Stages");
        var stages = new GameObject[stageNames.Length];
        // There are two layers per stage: stage i's sky goes at 2i and its skyline at 2i + 1. For
        // Breadwinner (i = 3) that is layers 6 and 7. The sky scrolls at 0.2 and the skyline at
        // 0.5.
        var layers = new BackgroundElement[stageNames.Length * 2];
        for (int i = 0; i < stageNames.Length; i++)
        {
            stages[i] = Obj(stageNames[i], stageRoot.transform);
            layers[2 * i] = new BackgroundElement { backgroundSprite = Add<SpriteRenderer>(Obj(stageNames[i] + " Sky", stages[i].transform), ("sprite", Art(stageNames[i] + " Sky"))), scrollSpeed = 0.2f };
            layers[2 * i + 1] = new BackgroundElement { backgroundSprite = Add<SpriteRenderer>(Obj(stageNames[i] + " Skyline", stages[i].transform), ("sprite", Art(stageNames[i] + " Skyline"))), scrollSpeed = 0.5f };
            // Every stage starts inactive, so none is shown until something activates one. The
            // array goes to StageAssetController together with the shared floor.
            stages[i].SetActive(false);
        }
        var floor = Obj("Floor");
        Add<SpriteRenderer>(floor, ("sprite", Art("Floor")));
        Add<StageAssetController>(Obj("StageAssetController"), ("stages", stages), ("floor", floor));
        // BackgroundScrolling receives all ten layers across the five stages, including those
        // under inactive stages, plus the brain.
        Add<BackgroundScrolling>(Obj("Background"), ("cinemachineBrain", brain), ("backgroundElements", layers));

        var spawnerObject = Obj("PlayerSpawner");
        var p1Spawn = Obj("P1 Spawn", spawnerObject.transform);
        // Player 1 spawns at x = -4 and player 2 at x = 4. The same two transforms are passed to
        // PlayerSpawner, RoundManager and Monkey.
        p1Spawn.transform.position = new Vector3(-4f, 0f, 0f);
        var p2Spawn = Obj("P2 Spawn", spawnerObject.transform);
        p2Spawn.transform.position = new Vector3(4f, 0f, 0f);
        // Player 1's body and hurtbox share layer 10 and its hitbox uses 11. Player 2 uses 13 and
        // 14 in the same pattern.
        var spawner = Add<PlayerSpawner>(spawnerObject, ("player1SpawnPoint", p1Spawn.transform), ("player2SpawnPoint", p2Spawn.transform), ("targetGroup", targetGroup), ("camAnchor", anchor),
            ("player1Layer", 10), ("player1HitboxLayer", 11), ("player1HurtboxLayer", 10), ("player2Layer", 13), ("player2HitboxLayer", 14), ("player2HurtboxLayer", 13));

        var canvas = Obj("Battle Canvas");
        Add<RectTransform>(canvas);
        // Creates an empty child of the battle canvas at a world position and returns its
        // transform. Spot is used only for the HUD anchors handed to PlayerUISpawner.
        Transform Spot(string name, float x, float y)
        {
            var spot = Obj(name, canvas.transform);
            spot.transform.position = new Vector3(x, y, 0f);
            return spot.transform;
        }
        var matchIndicator = Add<TextMeshProUGUI>(Obj("Match Indicator", canvas.transform));
        var winText = Add<TextMeshProUGUI>(Obj("Win Text", canvas.transform));
        var countdownObject = Obj("Countdown", canvas.transform);
        Add<TextMeshProUGUI>(countdownObject);
        var countdown = Add<ChangeCountdowntext>(countdownObject);
        // A single controller with one 0.4-second "Round Wipe" clip is passed to both round-wipe
        // Animators.
        var wipe = new RuntimeAnimatorController(new AnimationClip { name = "Round Wipe", length = 0.4f });
        var p1Wipe = Add<Animator>(Obj("P1 Round Wipe", canvas.transform), ("runtimeAnimatorController", wipe));
        var p2Wipe = Add<Animator>(Obj("P2 Round Wipe", canvas.transform), ("runtimeAnimatorController", wipe));
        var p1Icon = Obj("P1 Icon", canvas.transform);
        Add<Image>(p1Icon);
        var p2Icon = Obj("P2 Icon", canvas.transform);
        Add<Image>(p2Icon);
        var p1Name = Add<TextMeshProUGUI>(Obj("P1 Name", canvas.transform));
        var p2Name = Add<TextMeshProUGUI>(Obj("P2 Name", canvas.transform));
        var transition = Obj("LevelLoader", canvas.transform);
        // LoadScene takes the Animator on its own LevelLoader object as its transition.
        // LoadMainMenu reuses that LoadScene, and the pause menu's Main Menu button calls
        // LoadMainMenu.Load.
        var loadScene = Add<LoadScene>(transition, ("transition", Add<Animator>(transition)));
        var loadMainMenu = Add<LoadMainMenu>(transition, ("loadSceneScript", loadScene), ("trackerSO", SceneTracker));

        // Each HUD prefab pairs a Slider with its updater, and the updater receives that slider.
        // Setting interactable to false stops the player from dragging the bars.
        var health = Engine.Prefab("Health Bar");
        Add<RectTransform>(health);
        Add<HealthUpdater>(health, ("healthSlider", Add<Slider>(health, ("interactable", false))));
        var shieldPip = Engine.Prefab("Shield Pip");
        Add<RectTransform>(shieldPip);
        Add<ShieldUpdater>(shieldPip, ("shieldBar", Add<Slider>(shieldPip, ("interactable", false))));
        var roundPip = Engine.Prefab("Round Pip");
        Add<RectTransform>(roundPip);
        Add<RoundUpdater>(roundPip, ("roundBar", Add<Slider>(roundPip, ("interactable", false))));

        var matchPoint = Add<anouncerLinePlayer>(Obj("Match Point Announcer"), ("line", Sound("Match Point", 1.2f)));
        var fight = Add<anouncerLinePlayer>(Obj("Fight Announcer"), ("line", Sound("Fight", 0.8f)));

        var dashTrail = Engine.Prefab("Dash Trail");
        Add<SpriteRenderer>(dashTrail, ("sprite", Art("Dash Trail")));
        // One controller with seven clips is passed to every fighter's Animator. The Attack state
        // carries an EndAttackBehavior, so reaching that state's behaviour depends on the clip
        // named exactly "Attack".
        var moves = new RuntimeAnimatorController(new AnimationClip { name = "Idle", length = 1f }, new AnimationClip { name = "Dash", length = 0.25f }, new AnimationClip { name = "Attack", length = 0.5f },
            new AnimationClip { name = "Charge", length = 1f }, new AnimationClip { name = "Block", length = 0.3f }, new AnimationClip { name = "Stun Start", length = 0.3f }, new AnimationClip { name = "Stun Loop", length = 1f });
        moves.behaviours["Attack"] = new List<StateMachineBehaviour> { ScriptableObject.CreateInstance<EndAttackBehavior>() };
        // Only five values differ per fighter: forward and backward dash speed, shield health,
        // frames to a full charge, and shield projectile speed. For example, Vanessa's Stats(16,
        // 12, 3, 40, 16) gives dashes of 16 and 12, 3 shield, a 40-frame full charge and a shield
        // speed of 16. Every other field, including Health = 1, is the same for all fighters.
        PlayerStats Stats(float forward, float back, int shield, int chargeFrames, int shieldSpeed) => new PlayerStats
        {
            SnapInput = true, HorizontalDeadZoneThreshold = 0.3f, Health = 1, ShieldHealth = shield,
            DashForwardSpeed = forward, DashBackwardsSpeed = back, HorizontalDeceleration = 1.5f, ForwardDashActiveFrames = 12, BackDashActiveFrames = 10, DashCooldownFrames = 8,
            ApplyChargeAttackDeceleration = true, horizontalAttackBoost = 6, horizontalPartialChargeAttackBoost = 9, horizontalChargeAttackBoost = 12,
            ChargeStartFrames = 12, ChargeCompleteFrames = chargeFrames, ShieldThrowRecovery = 20f, BlockStartFrames = 3, BlockEndFrames = 6,
            PushBlockRecovery = 18f, ShieldStunEarlyFrames = 14, ShieldProjectileSpeed = shieldSpeed,
        };
        // Builds one fighter prefab and its own shield projectile prefab. Every sprite and sound
        // is looked up by the fighter's name, such as "Alma Shield" or "Alma Dash". All children
        // are created under the root before the components that reference them.
        GameObject Fighter(string name, PlayerStats stats)
        {
            // Each voice line has two variants. For Chuck's round win these are "Chuck Round Win
            // 1" and "Chuck Round Win 2".
            AudioClip[] Lines(string what) => new[] { Sound($"{name} {what} 1", 1f), Sound($"{name} {what} 2", 1.2f) };
            var shield = Engine.Prefab(name + " Shield");
            Add<SpriteRenderer>(shield, ("sprite", Art(name + " Shield")));
            Add<Rigidbody2D>(shield);
            Add<BoxCollider2D>(shield, ("isTrigger", true));
            Add<ShieldProjectileHitsript>(shield);
            // ShieldSpawner receives the ShieldProjectile component, not the GameObject, as its
            // prefab. Host finds thrown shields by their ShieldProjectileHitsript.
            var projectile = Add<ShieldProjectile>(shield);

            var fighter = Engine.Prefab(name);
            fighter.tag = "Player";
            var body = Obj(name + " Sprite", fighter.transform);
            var burnout = Obj("Burnout", fighter.transform);
            // Host.Part finds this child and the hurtbox by the exact names "Hitbox" and
            // "Hurtbox". Renaming them makes its touch command find nothing.
            var hitbox = Obj("Hitbox", fighter.transform);
            var hurtbox = Obj("Hurtbox", fighter.transform);
            var shieldHand = Obj("ShieldSpawner", fighter.transform);
            var voice = Obj("Voice Source", fighter.transform);
            Add<SpriteRenderer>(body, ("sprite", Art(name)), ("sortingOrder", 10));
            Add<SpriteRenderer>(burnout, ("sprite", Art(name + " Burnout")));
            // The burnout sprite starts hidden. The object reaches PlayerController as
            // burnoutVisual.
            burnout.SetActive(false);
            hitbox.tag = "Hitbox";
            // The hitbox sits 1.2 units in front at height 1, the hurtbox at the centre at the
            // same height, and the shield hand 0.8 in front.
            hitbox.transform.localPosition = new Vector3(1.2f, 1f, 0f);
            // Created disabled. AttackClips turns this collider on only while the state machine is
            // in AttackActive.
            var hitboxCollider = Add<BoxCollider2D>(hitbox, ("isTrigger", true), ("enabled", false));
            // These are the sword's starting values. The Normal hitboxType set here is overwritten
            // every frame by AttackClips.
            var sword = Add<PlayerHitbox>(hitbox, ("hitboxID", 1), ("partID", 1), ("hitboxType", HitboxType.Normal), ("damage", 1), ("hitstunFrames", 30), ("knockbackAmount", 10f), ("hitlagFrames", 8), ("shieldStunFrames", 12));
            hurtbox.tag = "Hurtbox";
            hurtbox.transform.localPosition = new Vector3(0f, 1f, 0f);
            Add<BoxCollider2D>(hurtbox, ("isTrigger", true));
            shieldHand.transform.localPosition = new Vector3(0.8f, 1f, 0f);
            var shieldSpawner = Add<ShieldSpawner>(shieldHand, ("shieldProjectilePrefab", projectile));
            voice.tag = "Voice Source";
            var voiceSource = Add<AudioSource>(voice, ("playOnAwake", false));

            Add<PlayerInput>(fighter, ("actions", Controls), ("defaultActionMap", "GameplayControls"));
            Add<Rigidbody2D>(fighter);
            Add<Animator>(fighter, ("runtimeAnimatorController", moves));
            var controller = Add<PlayerController>(fighter, ("stats", stats), ("shieldSpawner", shieldSpawner), ("burnoutVisual", burnout),
                ("dashSound", Sound(name + " Dash", 0.3f)), ("sword1Sound", Sound(name + " Sword 1", 0.4f)), ("sword2Sound", Sound(name + " Sword 2", 0.5f)),
                ("chargeStartSound", Sound(name + " Charge Start", 0.4f)), ("chargeFinishSound", Sound(name + " Charge Finish", 0.4f)), ("hitSound", Sound(name + " Hit", 0.5f)),
                ("blockSound", Sound(name + " Block", 0.3f)), ("parrySound", Sound(name + " Parry", 0.4f)),
                ("shieldBreakSoundWeak", Sound(name + " Shield Break Weak", 0.5f)), ("shieldBreakSoundStrong", Sound(name + " Shield Break Strong", 0.7f)));
            Add<PlayerInputHandler>(fighter, ("bufferWindowTicks", 6));
            // PlayerStateMachine is added before AttackClips, and its GetComponent in Awake relies
            // on it being on this root.
            Add<PlayerStateMachine>(fighter, ("stats", stats), ("controller", controller));
            Add<sfxSystem>(fighter, ("dash", Sound("Dash Whoosh", 0.3f)), ("attack", Sound("Swing", 0.3f)), ("dash_and_attack", Sound("Dash Swing", 0.4f)),
                ("dash_and_attack_backwards", Sound("Back Dash Swing", 0.4f)), ("block", Sound("Shield Up", 0.2f)), ("hit_blocked", Sound("Hit Blocked", 0.3f)),
                ("charging", Sound("Charging", 1f)), ("fully_charged", Sound("Fully Charged", 0.4f)), ("push_block", Sound("Push Block", 0.3f)),
                ("Hitstun", Sound("Hitstun", 0.5f)), ("SelfHitstun", Sound("Self Hitstun", 0.5f)));
            Add<voiceLinePLayer>(fighter, ("source", voiceSource), ("neutralAttack", Lines("Attack")), ("neutralCharged", Lines("Charged")), ("roundStart", Lines("Round Start")),
                ("onHit", Lines("Hit")), ("neutralFullyCharged", Lines("Fully Charged")), ("pushBlock", Lines("Push Block")), ("roundWin", Lines("Round Win")),
                ("matchWin", Lines("Match Win")), ("roundLose", Lines("Round Lose")), ("matchLose", Lines("Match Lose")));
            Add<WhenDashingVFX>(fighter, ("vfxPrefab", dashTrail));
            Add<CharacterShadow>(fighter);
            Add<PlayerUIController>(fighter);
            // AttackClips receives the disabled collider and the PlayerHitbox created above. It
            // finds the state machine itself.
            Add<AttackClips>(fighter, ("hitbox", hitboxCollider), ("sword", sword));
            return fighter;
        }

        var manager = Obj("PlayerInputManager");
        // All seven prefabs are built here, each with its own stats. Schimblo has the slowest
        // forward dash (11), the longest charge (55 frames) and the slowest shield (12), and ties
        // Chuck for the most shield (4). Sunthia has the least shield (2) and the fastest shield
        // (18).
        Add<GetPlayerCharacters>(manager, ("PlayerSpawner", spawner), ("CharacterSo", CharacterAsset),
            ("AlmaPrefab", Fighter("Alma", Stats(14f, 10f, 3, 45, 15))), ("ChuckPrefab", Fighter("Chuck", Stats(12f, 9f, 4, 50, 13))),
            ("VanessaPrefab", Fighter("Vanessa", Stats(16f, 12f, 3, 40, 16))), ("ToddPrefab", Fighter("Todd", Stats(13f, 10f, 3, 45, 15))),
            ("SunthiaPrefab", Fighter("Sunthia", Stats(15f, 11f, 2, 40, 18))), ("EnyoPrefab", Fighter("Enyo", Stats(14f, 11f, 3, 42, 15))),
            ("SchimbloPrefab", Fighter("Schimblo", Stats(11f, 9f, 4, 55, 12))));
        // RoundManager starts with an empty players array. The spawn points and canvas texts it
        // shares are also passed to Monkey.
        Add<RoundManager>(manager, ("players", new PlayerStateMachine[0]), ("player1SpawnPoint", p1Spawn.transform), ("player2SpawnPoint", p2Spawn.transform),
            ("winText", winText), ("matchIndicator", matchIndicator), ("changeCountdowntext", countdown), ("p1Transition", p1Wipe), ("p2Transition", p2Wipe),
            ("WinnerSo", WinnerAsset), ("matchpointAnouncer", matchPoint), ("fightAnouncer", fight));
        // The HUD anchors are mirrored at x = -7 for player 1 and x = 7 for player 2, stacked at
        // heights 4.5, 4 and 3.6 for health, shield and rounds. There is one icon per fighter.
        Add<PlayerUISpawner>(manager, ("playerHealth", health), ("playerShield", shieldPip), ("playerRounds", roundPip), ("uiScale", 100f), ("spacingMultiplier", 0.4f),
            ("healthSpawn1", Spot("P1 Health Spawn", -7f, 4.5f)), ("shieldSpawn1", Spot("P1 Shield Spawn", -7f, 4f)), ("roundSpawn1", Spot("P1 Round Spawn", -7f, 3.6f)),
            ("healthSpawn2", Spot("P2 Health Spawn", 7f, 4.5f)), ("shieldSpawn2", Spot("P2 Shield Spawn", 7f, 4f)), ("roundSpawn2", Spot("P2 Round Spawn", 7f, 3.6f)),
            ("battleUICanvas", canvas), ("almaIcon", Art("Alma Icon")), ("chuckIcon", Art("Chuck Icon")), ("vanessaIcon", Art("Vanessa Icon")), ("toddIcon", Art("Todd Icon")),
            ("sunthiaIcon", Art("Sunthia Icon")), ("schimbloIcon", Art("Schimblo Icon")), ("enyoIcon", Art("Enyo Icon")),
            ("p1Icon", p1Icon), ("p2Icon", p2Icon), ("p1Name", p1Name), ("p2Name", p2Name));
        Add<LoadCharacterSelect>(manager, ("loadSceneScript", loadScene), ("gameScene", Winner), ("trackerSO", SceneTracker));
        Add<Monkey>(Obj("Monkey"), ("player1SpawnPoint", p1Spawn.transform), ("player2SpawnPoint", p2Spawn.transform), ("winText", winText), ("matchIndicator", matchIndicator));

        var sounds = Obj("Sound Manager");
        // The Sound Manager, tagged Sfx Source, is also the parent of the whole pause GUI.
        sounds.tag = "Sfx Source";
        var pauseGui = Obj("Pause GUI", sounds.transform);
        var mainPage = Obj("Main Page", pauseGui.transform);
        var soundPage = Obj("Sound Page", pauseGui.transform);
        var controlsPage = Obj("Controls Page", pauseGui.transform);
        // Creates a pause button with a text label and a pauseMenubutton. Select and Deselect are
        // wired to its highlight methods, and PointerDown to its pressed method. The Button is
        // added last and returned so callers can attach click listeners. Host.Click fires these
        // PointerDown triggers before onClick.
        Button PauseButton(string name, GameObject page, string label, float y)
        {
            var button = Obj(name, page.transform);
            button.transform.position = new Vector3(0f, y, 0f);
            Add<Image>(button);
            var highlight = Add<pauseMenubutton>(button, ("text", Add<TextMeshProUGUI>(Obj("Label", button.transform), ("text", label))));
            Trigger(button, EventTriggerType.Select, highlight.HighlightButton);
            Trigger(button, EventTriggerType.Deselect, highlight.Unhighlightbutton);
            Trigger(button, EventTriggerType.PointerDown, highlight.PressedButton);
            return Add<Button>(button);
        }
        // The sound page's options sit after its buttons, so the buttons are awake when the options
        // select the Back button on opening.
        var soundButtons = Obj("Sound Buttons", soundPage.transform);
        var soundOptionsObject = Obj("Sound Options", soundPage.transform);
        // Creates a slider under Sound Options at a given height. The four sliders stack at y = 2,
        // 1, 0 and -1.
        Slider SoundSlider(string name, float y)
        {
            var slider = Obj(name, soundOptionsObject.transform);
            slider.transform.position = new Vector3(0f, y, 0f);
            return Add<Slider>(slider);
        }
        // The main page's four buttons stack from y = 2 down to y = -1. Resume is the top one and
        // the first to be selected.
        var resume = PauseButton("Resume", mainPage, "Resume", 2f);
        var soundButton = PauseButton("Sound", mainPage, "Sound", 1f);
        var controlsButton = PauseButton("Controls", mainPage, "Controls", 0f);
        var mainMenuButton = PauseButton("MainMenu", mainPage, "Main Menu", -1f);
        var masterSlider = SoundSlider("MasterSlider", 2f);
        SoundSlider("MusicSlider", 1f);
        SoundSlider("SfxSlider", 0f);
        SoundSlider("VoicesSlider", -1f);
        // The sound page's buttons continue below its sliders, at y = -2 and -3. The controls
        // page's Back button matches at -3.
        var soundControls = PauseButton("SoundControls", soundButtons, "Controls", -2f);
        var soundBack = PauseButton("SoundBack", soundButtons, "Back", -3f);
        var controlsBack = PauseButton("ControlsBack", controlsPage, "Back", -3f);
        // Every page and the pause root start inactive. Unity runs Awake on the components below
        // only once the pause GUI is first activated.
        mainPage.SetActive(false);
        soundPage.SetActive(false);
        controlsPage.SetActive(false);
        pauseGui.SetActive(false);
        // The default selections are the master slider for the sound page, Back for the controls
        // page and Resume for the main page.
        var pauseMenus = Add<menuController>(pauseGui, ("soundMenu", soundPage), ("defaultSoundMenuButton", masterSlider.gameObject), ("controlsMenu", controlsPage),
            ("defaultControlsMenuButton", controlsBack.gameObject), ("mainMenu", mainPage), ("defaultMainMenuButton", resume.gameObject), ("eventSystem", eventSystem));
        var soundOptions = Add<optionsMenuControler>(soundOptionsObject, ("back_button", soundBack.gameObject), ("options_button", soundButton.gameObject), ("options_menu", soundPage), ("Controls_menu", controlsPage));
        Add<AudioSource>(sounds, ("playOnAwake", false));
        Add<soundManager>(sounds);
        // Menu opens the pause through PauseMenu alone; menu_opener is not on the fighters.
        var pause = Add<PauseMenu>(Obj("PauseMenu"), ("menu", pauseGui), ("firstSelected", resume.gameObject), ("pages", pauseMenus),
            ("pauseAction", InputActionReference.Create(Controls.FindAction("GameplayControls/Menu"))));
        // Resume toggles the pause, so pressing it closes the menu it sits on.
        resume.onClick.AddListener(pause.TogglePause);
        soundButton.onClick.AddListener(pauseMenus.openSoundMenu);
        controlsButton.onClick.AddListener(pauseMenus.openControlsMenu);
        // The Main Menu button has two runtime listeners, invoked in the order added:
        // BackToMainMenu first, then LoadMainMenu.Load.
        mainMenuButton.onClick.AddListener(pause.BackToMainMenu);
        mainMenuButton.onClick.AddListener(loadMainMenu.Load);
        soundControls.onClick.AddListener(soundOptions.openControls);
        // Both Back buttons return to the main page through the same menuController method.
        soundBack.onClick.AddListener(pauseMenus.openMainMenu);
        controlsBack.onClick.AddListener(pauseMenus.openMainMenu);

        // The hit-effect config is created in code with nine effect prefabs and a pool size of 4
        // per type, then handed to VFXManager.
        var vfx = ScriptableObject.CreateInstance<HitVFXConfig>();
        vfx.name = "HitVFXConfig";
        var burst = new RuntimeAnimatorController(new AnimationClip { name = "Burst", length = 0.35f });
        // Every effect uses this one controller, whose single 0.35-second Burst state carries a
        // DisableOnExit behaviour.
        burst.behaviours["Burst"] = new List<StateMachineBehaviour> { ScriptableObject.CreateInstance<DisableOnExit>() };
        // Builds an effect prefab whose sprite shares its name, with the shared Burst animator.
        GameObject Effect(string name)
        {
            var effect = Engine.Prefab(name);
            Add<SpriteRenderer>(effect, ("sprite", Art(name)));
            Add<Animator>(effect, ("runtimeAnimatorController", burst));
            return effect;
        }
        vfx.normalHitVFX = Effect("Normal Hit VFX");
        vfx.partialChargeHitVFX = Effect("Partial Charge Hit VFX");
        vfx.fullyChargedHitVFX = Effect("Fully Charged Hit VFX");
        vfx.blockHeldVFX = Effect("Block Held VFX");
        vfx.blockBrokenVFX = Effect("Block Broken VFX");
        vfx.dashVFX = Effect("Dash VFX");
        vfx.shockwaveVFX = Effect("Shockwave VFX");
        vfx.onHitVFX = Effect("On Hit VFX");
        vfx.hitMarkVFX = Effect("Hit Mark VFX");
        vfx.poolSizePerType = 4;
        Add<VFXManager>(Obj("VFXManager"), ("config", vfx));
    }
}
