// The character select, VS, winner and credits scenes, and the project assets that several
// scenes reference (one object each, as an asset file is).
using TMPro;
using UI.SceneManagement;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The order fixes the character ids. A character's 1-based id is its position here plus one.
    /// Cards and announcer lines use the 0-based position.
    /// </summary>
    private static readonly string[] SelectRoster = { "Alma", "Chuck", "Vanessa", "Todd", "Sunthia", "Enyo", "Schimblo" };

    /// <summary>
    /// These are created on first use by the properties below. Every scene built afterwards shares
    /// them until ResetSharedAssets runs.
    /// </summary>
    private static WinnerSO winnerAsset;
    private static CharacterSO characterAsset;
    private static SceneTrackerSO sceneTracker;

    // The WinnerSO asset: the battle's RoundManager writes the winner, the winner scene reads it.
    public static WinnerSO WinnerAsset => winnerAsset ??= NewWinnerAsset();

    // The CharacterSO asset: character select writes the picks, the VS screen and the battle read them.
    public static CharacterSO CharacterAsset => characterAsset ??= NewAsset<CharacterSO>("CharacterSO");

    // The SceneTrackerSO asset that every scene loader steps.
    public static SceneTrackerSO SceneTracker => sceneTracker ??= NewAsset<SceneTrackerSO>("SceneTrackerSO");

    // Forgets the assets, so a new Boot starts from fresh ones.
    static void ResetSharedAssets()
    {
        // The next property read creates a new instance. Objects already built keep the old one.
        winnerAsset = null;
        characterAsset = null;
        sceneTracker = null;
    }

    /// <summary>
    /// Creates an in-memory instance rather than a project file, named as the asset file would be.
    /// </summary>
    static T NewAsset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    static WinnerSO NewWinnerAsset()
    {
        var asset = NewAsset<WinnerSO>("WinnerSO");
        // One slot more than the roster, so an id indexes directly and slot 0 stays null. Alma, id
        // 1, is themes[1]; Schimblo, id 7, is themes[7]; 8 slots in all.
        asset.themes = new AudioClip[SelectRoster.Length + 1];
        for (int id = 1; id <= SelectRoster.Length; id++)
            asset.themes[id] = Sound(SelectRoster[id - 1] + " Theme", 30f);
        return asset;
    }

    static void BuildCharacterSelect()
    {
        var loader = Obj("LevelLoader");
        var loadScene = Add<LoadScene>(loader, ("transition", Add<Animator>(loader)));
        var announcer = Add<anouncerLinePlayer>(Obj("Announcer"));
        var sfx = Obj("Sfx");
        // Each effect is its own AudioSource under "Sfx". It never plays on load, only when a
        // script plays it.
        AudioSource Sfx(string name, float seconds) => Add<AudioSource>(Obj(name, sfx.transform), ("clip", Sound(name, seconds)), ("playOnAwake", false));
        // One hover source is shared by every card.
        var hover = Sfx("Hover", 0.2f);

        var canvas = Obj("Canvas").transform;
        var p1Unselected = Art("P1 Cursor");
        var p1Selected = Art("P1 Locked");
        var p2Unselected = Art("P2 Cursor");
        var p2Selected = Art("P2 Locked");
        var cards = new CharacterCard[SelectRoster.Length];
        var lines = new AudioClip[SelectRoster.Length];
        // cards[i] and lines[i] both follow SelectRoster[i], so announcerLinesByCharacterIndex is
        // indexed from 0, unlike the theme ids.
        for (int i = 0; i < SelectRoster.Length; i++)
        {
            var card = Obj(SelectRoster[i] + " Card", canvas);
            Add<Image>(Obj(SelectRoster[i] + " Face", card.transform), ("sprite", Art(SelectRoster[i] + " Card Art")));
            Add<Image>(Obj(SelectRoster[i] + " P1 Highlight", card.transform));
            Add<Image>(Obj(SelectRoster[i] + " P2 Highlight", card.transform));
            cards[i] = Add<CharacterCard>(card, ("characterHover", hover), ("p1Unselected", p1Unselected), ("p1Selectedd", p1Selected), ("p2Unselected", p2Unselected), ("p2Selectedd", p2Selected));
            lines[i] = Sound(SelectRoster[i] + " Announce", 1f);
        }

        var p1Portrait = Obj("P1 Portrait", canvas);
        Add<Image>(p1Portrait);
        var p2Portrait = Obj("P2 Portrait", canvas);
        Add<Image>(p2Portrait);
        var p1Name = Add<TextMeshProUGUI>(Obj("P1 Name", canvas));
        var p2Name = Add<TextMeshProUGUI>(Obj("P2 Name", canvas));
        var p1Stats = Obj("P1 Stats", canvas);
        Add<CharacterStatWindow>(p1Stats, ("characterNameText", Add<TextMeshProUGUI>(Obj("P1 Stats Name", p1Stats.transform))), ("strengthText", Add<TextMeshProUGUI>(Obj("P1 Strength", p1Stats.transform))), ("weaknessText", Add<TextMeshProUGUI>(Obj("P1 Weakness", p1Stats.transform))));
        // Both stat windows and the Ready button start inactive, and nothing in this method turns
        // them on.
        p1Stats.SetActive(false);
        var p2Stats = Obj("P2 Stats", canvas);
        Add<CharacterStatWindow>(p2Stats, ("characterNameText", Add<TextMeshProUGUI>(Obj("P2 Stats Name", p2Stats.transform))), ("strengthText", Add<TextMeshProUGUI>(Obj("P2 Strength", p2Stats.transform))), ("weaknessText", Add<TextMeshProUGUI>(Obj("P2 Weakness", p2Stats.transform))));
        p2Stats.SetActive(false);

        var ready = Obj("Ready", canvas);
        Add<Image>(ready, ("sprite", Art("Ready Button")));
        Add<LoadBattle>(ready, ("loadSceneScript", loadScene), ("gameScene", Versus), ("trackerSO", SceneTracker));
        ready.SetActive(false);
        var back = Obj("Back", canvas);
        var normalBack = Art("Back Button");
        Add<Image>(back, ("sprite", normalBack));
        var loadMenu = Add<LoadMainMenu>(back, ("loadSceneScript", loadScene), ("gameScene", Menu), ("trackerSO", SceneTracker));
        // Only Back gets a Button wired to its loader; no Button is added to Ready here.
        Add<Button>(back).onClick.AddListener(loadMenu.Load);

        var select = Obj("CharacterSelect", canvas);
        // Both selectors share the one announcer and the same line array.
        var p1Selector = Add<CharaSelector>(Obj("P1 Selector", select.transform), ("confirmAudio", Sfx("P1 Confirm", 0.3f)), ("anouncerLinePlayer", announcer), ("announcerLinesByCharacterIndex", lines));
        var p2Selector = Add<CharaSelector>(Obj("P2 Selector", select.transform), ("confirmAudio", Sfx("P2 Confirm", 0.3f)), ("anouncerLinePlayer", announcer), ("announcerLinesByCharacterIndex", lines));
        // Portraits are passed by field name, one per character, so their order here need not
        // follow SelectRoster.
        Add<CharacterSelectController>(select,
            ("p1Selector", p1Selector), ("p2Selector", p2Selector),
            ("p1Portrait", p1Portrait), ("p2Portrait", p2Portrait), ("p1Name", p1Name), ("p2Name", p2Name),
            ("characterCards", cards), ("backButton", back), ("readyButton", ready),
            ("highlightedBackButton", Art("Back Button Highlighted")), ("normalBackButton", normalBack),
            ("readyAudio", Sfx("Ready", 1f)), ("backAudio", Sfx("Back", 0.5f)),
            ("AlmaPortrait", Art("Alma Portrait")), ("ChuckPortrait", Art("Chuck Portrait")), ("VanessaPortrait", Art("Vanessa Portrait")),
            ("ToddPortrait", Art("Todd Portrait")), ("SunthiaPortrait", Art("Sunthia Portrait")), ("SchimbloPortrait", Art("Schimblo Portrait")),
            ("EnyoPortrait", Art("Enyo Portrait")),
            ("animatePortraitP1", Add<Animator>(p1Portrait)), ("animatePortraitP2", Add<Animator>(p2Portrait)),
            ("p1StatWindow", p1Stats.GetComponent<CharacterStatWindow>()), ("p2StatWindow", p2Stats.GetComponent<CharacterStatWindow>()),
            ("CharacterSo", CharacterAsset));
    }

    static void BuildVersus()
    {
        var loader = Obj("LevelLoader");
        var loadScene = Add<LoadScene>(loader, ("transition", Add<Animator>(loader)));
        // This 3-second timeline goes to LoadBattleFromVS together with Battle as the target
        // scene.
        var timeline = Add<PlayableDirector>(Obj("Timeline"), ("duration", 3.0));
        Add<LoadBattleFromVS>(Obj("VS"), ("gameScene", Battle), ("timeline", timeline), ("loadSceneScript", loadScene), ("trackerSO", SceneTracker));
        var canvas = Obj("Canvas").transform;
        var p1Render = Obj("P1 Render", canvas);
        Add<Image>(p1Render);
        var p2Render = Obj("P2 Render", canvas);
        Add<Image>(p2Render);
        Add<GetPlayerRenders>(Obj("Renders", canvas),
            ("AlmaRender", Art("Alma Render")), ("ChuckRender", Art("Chuck Render")), ("VanessaRender", Art("Vanessa Render")),
            ("ToddRender", Art("Todd Render")), ("SunthiaRender", Art("Sunthia Render")), ("EnyoRender", Art("Enyo Render")),
            ("SchimbloRender", Art("Schimblo Render")),
            ("player1Render", p1Render), ("player2Render", p2Render), ("CharacterSo", CharacterAsset));
    }

    static void BuildWinner()
    {
        var loader = Obj("LevelLoader");
        var loadScene = Add<LoadScene>(loader, ("transition", Add<Animator>(loader)));
        var theme = Obj("Winner Theme");
        theme.tag = "Music Source";
        // Same 1-based layout as WinnerSO.themes: slot 0 is null and renders[id] holds ids 1 to 7.
        var renders = new Sprite[SelectRoster.Length + 1];
        for (int id = 1; id <= SelectRoster.Length; id++)
            renders[id] = Art(SelectRoster[id - 1] + " Winner Render");
        var canvas = Obj("Canvas").transform;
        var winnerRender = Obj("Winner Render", canvas);
        Add<Image>(winnerRender);
        var winnerText = Obj("Winner Text", canvas);
        Add<Image>(winnerText);
        Add<GetWinner>(Obj("Winner", canvas),
            ("renders", renders), ("player1Text", Art("Player 1 Wins")), ("player2Text", Art("Player 2 Wins")),
            ("winnerRender", winnerRender), ("winnerText", winnerText),
            ("ThemePlayer", Add<AudioSource>(theme, ("playOnAwake", false))),
            ("player1LinePlayer", Add<anouncerLinePlayer>(Obj("P1 Win Line"), ("line", Sound("Player One Wins", 1.5f)))),
            ("player2LinePlayer", Add<anouncerLinePlayer>(Obj("P2 Win Line"), ("line", Sound("Player Two Wins", 1.5f)))),
            ("WinnerSo", WinnerAsset));
        var exit = Obj("Exit");
        // From the winner scene the exit leads to Credits; from Credits it leads to Menu.
        Add<LoadCharacterSelect>(exit, ("loadSceneScript", loadScene), ("gameScene", Credits), ("trackerSO", SceneTracker));
        Add<ExitWinScreen>(exit, ("timeline", Add<PlayableDirector>(Obj("Timeline"), ("duration", 6.0))));
    }

    static void BuildCredits()
    {
        var loader = Obj("LevelLoader");
        var loadScene = Add<LoadScene>(loader, ("transition", Add<Animator>(loader)));
        var exit = Obj("Exit");
        Add<LoadCharacterSelect>(exit, ("loadSceneScript", loadScene), ("gameScene", Menu), ("trackerSO", SceneTracker));
        Add<ExitWinScreen>(exit);
    }
}
