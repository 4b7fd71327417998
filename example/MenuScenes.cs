// The main menu (with the objects that persist from it) and the stage select.
using TMPro;
using UI.SceneManagement;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Scenes
{
    static void BuildMenu()
    {
        // The same menu theme clip goes to both newSoundManager and PersistentMenuMusic.
        var menuTheme = Sound("Main Theme - DradeVex KO Theme", 120f);
        var soundManager = Obj("NewSoundManager");
        var announcerVoice = Add<AudioSource>(Obj("anouncerVoiceSource", soundManager.transform), ("playOnAwake", false));
        // The battle theme is a prefab tagged Music Source, set to loop but not to play on awake.
        // newSoundManager receives it as battleThemePrefab.
        var battleTheme = Engine.Prefab("BattleTheme");
        battleTheme.tag = "Music Source";
        Add<AudioSource>(battleTheme, ("loop", true), ("playOnAwake", false));
        Add<newSoundManager>(soundManager,
            ("menuTheme", menuTheme), ("battleTrack", Sound("DradeVex KO Theme", 120f)),
            ("battle_scene_names", new[] { Battle }), ("silent_scene_names", new[] { Versus }),
            ("battleThemePrefab", battleTheme), ("anouncerAudio", announcerVoice));
        var menuMusic = Obj("PersistentMenuMusic");
        Add<AudioSource>(menuMusic, ("loop", true), ("playOnAwake", false));
        Add<PersistentMenuMusic>(menuMusic, ("defaultMenuMusic", menuTheme));
        // PlayerInputManager instantiates this prefab for each joining player, and each copy
        // starts on the CharSelect action map.
        var player = Engine.Prefab("Player Slot");
        Add<PlayerInput>(player, ("actions", Controls), ("defaultActionMap", "CharSelect"));
        var players = Obj("PlayerConfigurationManager");
        Add<PlayerInputManager>(players, ("playerPrefab", player));
        Add<PlayerConfigurationManager>(players);

        Add<FrameRateSetter>(Obj("FrameRateSetter"), ("targetFPS", 60));
        var eventSystem = Obj("EventSystem");
        Add<EventSystem>(eventSystem);
        Add<InputSystemUIInputModule>(eventSystem);
        var loader = Obj("LevelLoader");
        var loadScene = Add<LoadScene>(loader, ("transition", Add<Animator>(loader)));
        Add<menu_transition>(loader, ("scene_name", StageSelect));
        Add<MainMenuController>(Obj("MainMenuController"), ("trackerSO", SceneTracker));

        var canvas = Obj("Canvas").transform;
        var controls = Obj("ControlsMenu", canvas);
        Add<Image>(controls, ("sprite", Art("Controls Layout")));
        // The listener receives the controls menu it is attached to. The same object goes to
        // LoadCharacterSelect as controlsMenu.
        Add<InputCancelListener>(controls, ("controlsMenu", controls), ("inputAsset", Controls));
        controls.SetActive(false);

        var options = Obj("OptionsMenu", canvas);
        // The tab order sets each panel's content. Panel 0 (Sound) holds the sliders, 1 the
        // controls art, 2 the how-to-play art and 3 the Advanced text. tabIndicators[i] and
        // tabPanels[i] refer to the same tab.
        string[] tabNames = { "Sound", "Controls", "How to Play", "Advanced" };
        var tabPanels = new GameObject[tabNames.Length];
        var tabIndicators = new Image[tabNames.Length];
        for (int i = 0; i < tabNames.Length; i++)
        {
            var tab = Obj(tabNames[i] + " Tab", options.transform);
            tabIndicators[i] = Add<Image>(tab);
            Add<TextMeshProUGUI>(Obj(tabNames[i] + " Tab Label", tab.transform), ("text", tabNames[i]));
            tabPanels[i] = Obj(tabNames[i] + " Panel", options.transform);
        }
        Add<Image>(tabPanels[1], ("sprite", Art("Controls Layout")));
        Add<Image>(tabPanels[2], ("sprite", Art("How to Play")));
        Add<TextMeshProUGUI>(Obj("Advanced Text", tabPanels[3].transform), ("text", "Advanced"));
        // sliders[i] and rows[i] belong to the same sound channel, in the order Master, SFX,
        // Music, Voice.
        string[] soundNames = { "Master", "SFX", "Music", "Voice" };
        var sliders = new Slider[soundNames.Length];
        var rows = new Image[soundNames.Length];
        for (int i = 0; i < soundNames.Length; i++)
        {
            var row = Obj(soundNames[i] + " Row", tabPanels[0].transform);
            rows[i] = Add<Image>(row);
            Add<TextMeshProUGUI>(Obj(soundNames[i] + " Label", row.transform), ("text", soundNames[i]));
            var slider = Obj(soundNames[i] + " Slider", row.transform);
            var fill = Obj("Fill", slider.transform);
            Add<RectTransform>(fill);
            Add<Image>(fill);
            var handle = Obj("Handle", slider.transform);
            Add<RectTransform>(handle);
            Add<Image>(handle);
            // The Slider's fillRect and handleRect point at its Fill and Handle children. Each
            // child gets its RectTransform before the Slider takes it.
            sliders[i] = Add<Slider>(slider, ("fillRect", fill.GetComponent<RectTransform>()), ("handleRect", handle.GetComponent<RectTransform>()));
        }
        Add<OptionsMenuController>(options, ("tabPanels", tabPanels), ("tabIndicators", tabIndicators), ("soundSliders", sliders), ("soundOptionHighlights", rows));
        // The options menu starts hidden and is shown only by the Options button's listener.
        options.SetActive(false);

        var menuButtons = Obj("MenuButtons", canvas);
        // Here LoadCharacterSelect targets StageSelect. Play's click calls its Load, and Controls
        // and Quit call its other methods.
        var load = Add<LoadCharacterSelect>(menuButtons, ("loadSceneScript", loadScene), ("gameScene", StageSelect), ("controlsMenu", controls), ("trackerSO", SceneTracker));
        // Each menu button gets a text child, a hidden "<label> Chibi" image and a video child
        // with a VideoPlayer. Select raises the button and reveals the chibi; Deselect lowers it
        // and hides the chibi. The Button is added last and returned for click wiring.
        Button MenuButton(string name, string label)
        {
            var button = Obj(name, menuButtons.transform);
            var text = Obj(name + " Text", button.transform);
            Add<TextMeshProUGUI>(text, ("text", label));
            var chibiArt = Obj(name + " Chibi", button.transform);
            Add<Image>(chibiArt, ("sprite", Art(label + " Chibi")));
            chibiArt.SetActive(false);
            var chibiVideos = Obj(name + " Chibi Video", button.transform);
            var behavior = Add<ButtonBehavior>(button, ("buttonText", text), ("chibiArt", chibiArt), ("chibiVideos", chibiVideos), ("videoPlayer", Add<VideoPlayer>(chibiVideos)));
            Trigger(button, EventTriggerType.Select, behavior.raiseButton, behavior.revealColoredChibi);
            Trigger(button, EventTriggerType.Deselect, behavior.lowerButton, behavior.hideColoredChibi);
            return Add<Button>(button);
        }
        var play = MenuButton("PlayButton", "Play");
        play.onClick.AddListener(load.Load);
        var optionsButton = MenuButton("OptionsButton", "Options");
        optionsButton.onClick.AddListener(() => options.SetActive(true));
        var controlsButton = MenuButton("ControlsButton", "Controls");
        controlsButton.onClick.AddListener(load.OpenControls);
        var quit = MenuButton("QuitButton", "Quit");
        quit.onClick.AddListener(load.ExitGame);
        // The navigator receives the buttons in on-screen order: Play, Options, Controls, Quit.
        Add<MainMenuNavigator>(menuButtons, ("actionsAsset", Controls), ("buttons", new[] { play, optionsButton, controlsButton, quit }));
    }

    static void BuildStageSelect()
    {
        // Index i sets button "Stage" + (i + 1) and preview "<name> Preview". For example, i = 0
        // gives "Stage1" with "Shape Slasher Preview". The buttons, previews and display names
        // stay aligned by index.
        string[] stageNames = { "Shape Slasher", "CMII Cityscape", "Lab Smackdown", "Breadwinner", "Rhythm Heights" };
        var eventSystem = Obj("EventSystem");
        Add<EventSystem>(eventSystem);
        Add<InputSystemUIInputModule>(eventSystem);
        var loader = Obj("LevelLoader");
        var loadScene = Add<LoadScene>(loader, ("transition", Add<Animator>(loader)));
        var loadCharSelect = Add<LoadCharacterSelect>(loader, ("loadSceneScript", loadScene), ("gameScene", CharacterSelect), ("trackerSO", SceneTracker));
        var sfx = Obj("Sfx");
        // Creates an AudioSource under Sfx whose clip has the same name as its object; Sfx("Back",
        // 0.5f) builds object "Back" with clip "Back". None of these play on awake.
        AudioSource Sfx(string name, float seconds) => Add<AudioSource>(Obj(name, sfx.transform), ("clip", Sound(name, seconds)), ("playOnAwake", false));
        var announcer = Add<anouncerLinePlayer>(Obj("Announcer"));

        var canvas = Obj("Canvas").transform;
        var stageButtons = new Button[stageNames.Length];
        var previews = new Sprite[stageNames.Length];
        for (int i = 0; i < stageNames.Length; i++)
        {
            var button = Obj("Stage" + (i + 1), canvas);
            Add<TextMeshProUGUI>(Obj("Label", button.transform));
            Add<Image>(Obj("Preview", button.transform));
            stageButtons[i] = Add<Button>(button);
            previews[i] = Art(stageNames[i] + " Preview");
        }
        // One material serves both arrows and the centre outline.
        var arrowMaterial = new Material(Shader.Find("UI/Default"));
        var leftArrow = Obj("LeftArrow", canvas);
        Add<Image>(leftArrow, ("sprite", Art("Arrow Left")), ("material", arrowMaterial));
        var rightArrow = Obj("RightArrow", canvas);
        Add<Image>(rightArrow, ("sprite", Art("Arrow Right")), ("material", arrowMaterial));
        var centerOutline = Obj("CenterOutline", canvas);
        Add<Image>(centerOutline, ("sprite", Art("Center Outline")), ("material", arrowMaterial));
        var stageNameBar = Add<TextMeshProUGUI>(Obj("StageNameBar", canvas));
        var centerPreview = Add<Image>(Obj("CenterPreview", canvas));
        var leftPreview = Add<Image>(Obj("LeftPreview", canvas));
        var rightPreview = Add<Image>(Obj("RightPreview", canvas));

        var song = Obj("SongSelector", canvas);
        // The first two entries are flagged isDradeVexKOTheme. The other two carry characterID 1
        // and 2.
        var songs = new[]
        {
            new MusicEntry { clip = Sound("DradeVex KO Theme", 120f), displayName = "DradeVex KO Theme", trackTitle = "DradeVex KO Theme", artistName = "Jordan Vale", isDradeVexKOTheme = true },
            new MusicEntry { clip = Sound("TelleDor Knockout", 120f), displayName = "TelleDor Knockout", trackTitle = "TelleDor Knockout", artistName = "Jan Morrow", isDradeVexKOTheme = true },
            new MusicEntry { clip = Sound("Alma Theme", 90f), displayName = "Alma", trackTitle = "Alma's Theme", artistName = "Jordan Vale", characterID = 1 },
            new MusicEntry { clip = Sound("Chuck Theme", 90f), displayName = "Chuck", trackTitle = "Chuck's Theme", artistName = "Jan Morrow", characterID = 2 },
        };
        // A highlighted song box is opaque white and an unhighlighted one is white at half alpha.
        Add<songSelector>(song,
            ("image", Add<Image>(song, ("sprite", Art("Song Box")))),
            ("text", Add<TextMeshProUGUI>(Obj("SongTitle", song.transform))),
            ("artistText", Add<TextMeshProUGUI>(Obj("SongArtist", song.transform))),
            ("songs", songs), ("previewSource", Add<AudioSource>(Obj("SongPreview", song.transform), ("loop", true), ("playOnAwake", false))),
            ("highlightedColor", Color.white), ("unhighlightedColor", new Color(1f, 1f, 1f, 0.5f)));

        var back = Obj("BackButton", canvas);
        // The normal back sprite is held so it can be both the image's starting sprite and the
        // controller's backButtonNormal.
        var backNormal = Art("Back Button");
        Add<Image>(back, ("sprite", backNormal));
        var select = Obj("StageSelect", canvas);
        var p1Selector = Add<StageSelector>(Obj("P1 Selector", select.transform));
        var p2Selector = Add<StageSelector>(Obj("P2 Selector", select.transform));
        // Every stage maps to the same Battle scene. There is one announcer line per stage, in
        // stage order. The controller receives the songSelector from the object it was just added
        // to.
        var controller = Add<StageSelectController>(select,
            ("p1Selector", p1Selector), ("p2Selector", p2Selector),
            ("loadCharSelect", loadCharSelect), ("charSelectTransition", loadScene), ("trackerSO", SceneTracker),
            ("backButton", back), ("backButtonNormal", backNormal), ("backButtonHighlight", Art("Back Button Highlighted")), ("backSFX", Sfx("Back", 0.5f)),
            ("stageSceneNames", new[] { Battle, Battle, Battle, Battle, Battle }), ("stageDisplayNames", stageNames),
            ("stageButtons", stageButtons), ("arrows", new[] { leftArrow, rightArrow }), ("centerOutline", centerOutline),
            ("buttonSFXHover", Sfx("Stage Hover", 0.2f)), ("buttonSFXPress", Sfx("Stage Press", 0.5f)), ("anouncer", announcer),
            ("shapeSlasherLine", Sound("Shape Slasher Line", 1.5f)), ("atlantaLine", Sound("CMII Cityscape Line", 1.5f)), ("labLine", Sound("Lab Smackdown Line", 1.5f)),
            ("breadwinnerLine", Sound("Breadwinner Line", 1.5f)), ("RythymHeightsLine", Sound("Rhythm Heights Line", 1.5f)),
            ("musicSelector", song.GetComponent<songSelector>()),
            ("stageNameBarText", stageNameBar), ("centerPreviewImage", centerPreview), ("leftPreviewImage", leftPreview), ("rightPreviewImage", rightPreview),
            ("stagePreviews", previews));
        // The back Button is added after the controller exists, so its click can call GoBack.
        Add<Button>(back).onClick.AddListener(controller.GoBack);
    }
}
