// Stage select, character select, the VS and winner screens, and the scene changes between them.
using System.Reflection;
using UI.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SelectionTests
{
    static string Scene => SceneManager.GetActiveScene().name;
    static PlayerConfigurationManager Players => PlayerConfigurationManager.Instance;
    static int Steps => Scenes.SceneTracker.tracker;

    /// <summary>
    /// Pushes a stick fully along x for one frame, then releases it, two frames in all; one call is
    /// one cursor step on the screens below.
    /// </summary>
    static void Move(int device, float x) => Play.Do($"press {device} Move {x} 0", "wait 1", $"release {device} Move", "wait 1");

    static void ToStageSelect()
    {
        // Confirm on the menu; 62 frames later stage select is loaded and the tracker is at 1, as
        // the tracker test checks.
        Play.Tap(1, "Confirm");
        Play.Do("wait 62");
    }

    static void ToCharacterSelect()
    {
        ToStageSelect();
        // Confirms stage select with its starting stage hovered, then allows 92 frames for
        // character select to load.
        Play.Tap(1, "Confirm");
        Play.Do("wait 92");
    }

    [Fact]
    public void StageSelect_PicksStageAndSong_ThenLoadsCharacterSelect()
    {
        Play.Boot();
        ToStageSelect();
        // Player 1 moves the hover to stage index 1 while player 2 changes the song and confirms,
        // so either device can drive stage select.
        Move(1, 1);
        Play.Tap(2, "NextSong");
        Assert.Contains("StageNameBar: CMII Cityscape", Play.Look());
        Play.Tap(2, "Confirm");
        Play.Do("wait 92");
        Assert.Equal(Scenes.CharacterSelect, Scene);
        // The index records which stage was picked, and the scene to load is Battle.
        Assert.Equal((1, Scenes.Battle), (Players.SelectedStageIndex, Players.SelectedStage));
        Assert.Equal("DradeVex KO Theme", newSoundManager.Instance.battleTrack.name);
    }

    [Fact]
    public void CharacterSelect_BothPickThenReady_LoadsVersusWithPicks()
    {
        Play.Boot();
        ToCharacterSelect();
        // Two steps right for player 1 and one left for player 2 end on IDs 3 and 7; the first two
        // confirms lock those picks and the third, from player 1, is the ready press.
        Move(1, 1);
        Move(1, 1);
        Move(2, -1);
        Play.Tap(1, "Confirm");
        Play.Tap(2, "Confirm");
        int steps = Steps;
        Play.Tap(1, "Confirm");
        Play.Do("wait 62");
        Assert.Equal(Scenes.Versus, Scene);
        // The tracker must step exactly once for the move to Versus.
        Assert.Equal(steps + 1, Steps);
        Assert.Equal((3, 7), (Scenes.CharacterAsset.p1Info.characterID, Scenes.CharacterAsset.p2Info.characterID));
        Assert.Equal((3, 7), (Players.P1CharacterID, Players.P2CharacterID));
    }

    [Fact]
    public void Versus_ShowsBothRenders_ThenLoadsBattleAfterTimeline()
    {
        Play.Boot();
        // The IDs go straight into the character asset, skipping character select; 4 and 6 show as
        // Todd and Enyo.
        Scenes.CharacterAsset.SetCharacterID(4, 6);
        SceneManager.LoadScene(Scenes.Versus);
        Play.Do("wait 2");
        var look = Play.Look();
        Assert.Contains("P1 Render: Todd Render", look);
        Assert.Contains("P2 Render: Enyo Render", look);
        // The timeline's scene change lands after frame 202 and by frame 262, counting the first
        // two waits.
        Play.Do("wait 200");
        Assert.Equal(Scenes.Versus, Scene);
        Play.Do("wait 60");
        Assert.Equal(Scenes.Battle, Scene);
    }

    // The winner screen ignores input for the first half of its timeline; credits leave on any confirm.
    [Fact]
    public void Winner_ShowsWinner_ThenCreditsThenMenu()
    {
        Play.Boot();
        Scenes.WinnerAsset.SetWinner(4, 2);
        SceneManager.LoadScene(Scenes.Winner);
        Play.Do("wait 2");
        var look = Play.Look();
        Assert.Contains("Winner Render: Todd Winner Render", look);
        Assert.Contains("Winner Text: Player 2 Wins", look);
        var theme = GameObject.Find("Winner Theme").GetComponent<AudioSource>();
        Assert.True(theme.isPlaying && theme.clip.name == "Todd Theme");
        // This confirm falls in the ignored part of the timeline, so the screen is still up at
        // frame 104.
        Play.Tap(2, "Confirm");
        Play.Do("wait 100");
        Assert.Equal(Scenes.Winner, Scene);
        // By frame 184 input is accepted, and confirm moves on to Credits.
        Play.Do("wait 80");
        Play.Tap(2, "Confirm");
        Play.Do("wait 62");
        Assert.Equal(Scenes.Credits, Scene);
        Play.Tap(1, "Confirm");
        Play.Do("wait 62");
        Assert.Equal(Scenes.Menu, Scene);
    }

    // LoadMainMenu clears the stage chosen, steps the tracker back and loads the menu.
    [Fact]
    public void BackButton_ReturnsToMenu_ClearingSelections()
    {
        Play.Boot();
        ToStageSelect();
        // Moving left from the starting stage wraps to the last one, so the index is nonzero
        // before Back clears it.
        Move(1, -1);
        Play.Tap(1, "Confirm");
        Play.Do("wait 92");
        int steps = Steps;
        // The tracker and selections change within one frame of the click, while the menu takes up
        // to 60 more frames.
        Play.Do("click Back", "wait 1");
        Assert.Equal(steps - 1, Steps);
        Assert.Equal((0, null), (Players.SelectedStageIndex, Players.SelectedStage));
        Play.Do("wait 60");
        Assert.Equal(Scenes.Menu, Scene);
    }

    [Fact]
    public void InputReader_EnablesItsGameplayControls()
    {
        Play.Boot();
        var reader = ScriptableObject.CreateInstance<InputReaderSO>();
        // The controls live in a private field, so reflection reads them; a press on device 1 must
        // show as Attack pressed on that same instance.
        var controls = (PlayerControls)typeof(InputReaderSO).GetField("_playerControls", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(reader);
        Play.Do("press 1 Attack", "wait 1");
        Assert.True(controls.asset.FindActionMap("GameplayControls").FindAction("Attack").IsPressed());
        Assert.False(controls.asset.FindActionMap("CharSelect").enabled);
    }

    // Stage hover wraps both ways, ignores a small x and is rate limited across both players.
    [Fact]
    public void StageSelect_HoverWrapsAndIsRateLimited()
    {
        Play.Boot();
        ToStageSelect();
        // Player 1 pushes left from the first stage and wraps to the last, Rhythm Heights; player
        // 2's push right a frame later falls inside the shared limit and is dropped.
        Play.Do("press 1 Move -1 0", "wait 1", "press 2 Move 1 0", "wait 1");
        Assert.Contains("StageNameBar: Rhythm Heights", Play.Look());
        // Twelve idle frames clear the limit; an x of 0.5 is below the threshold, and a large y
        // does not move the hover either.
        Play.Do("release 1 Move", "release 2 Move", "wait 12", "press 1 Move 0.5 0.9", "wait 1");
        Assert.Contains("StageNameBar: Rhythm Heights", Play.Look());
        // Player 2 pushing right from the last stage wraps forward to the first, Shape Slasher.
        Play.Do("release 1 Move", "press 2 Move 1 0", "wait 1");
        Assert.Contains("StageNameBar: Shape Slasher", Play.Look());
    }

    // The song box cycles back to Random (random battle pool); a confirmed stage ignores a later cancel.
    [Fact]
    public void StageSelect_SongsCycleToRandomAndConfirmLatches()
    {
        Play.Boot();
        ToStageSelect();
        // One press leaves Random for a fixed track and four more bring it back, so the box cycles
        // through Random and four songs.
        Play.Tap(1, "NextSong");
        Assert.False(newSoundManager.Instance.UseRandomBattleTrack);
        for (int i = 0; i < 4; i++)
            Play.Tap(1, "NextSong");
        var look = Play.Look();
        Assert.Contains("SongTitle: Random", look);
        Assert.DoesNotContain("SongArtist", look);
        Assert.True(newSoundManager.Instance.UseRandomBattleTrack);
        // With Random chosen, no battle track is stored and the artist line is hidden.
        Assert.Null(newSoundManager.Instance.battleTrack);
        Play.Tap(1, "Confirm");
        // Player 2's cancel after player 1's confirm does not undo it, and character select still
        // loads.
        Play.Tap(2, "Cancel");
        Play.Do("wait 90");
        Assert.Equal(Scenes.CharacterSelect, Scene);
    }

    // The cursor wraps and moves one card per push past the dead zone; an open stat window follows it, one row per card.
    [Fact]
    public void CharacterSelect_CursorWrapsAndStatWindowFollows()
    {
        Play.Boot();
        ToCharacterSelect();
        // From the start card, -1 moves one card; -0.8 while still held does nothing, since a held
        // push moves once; 0.4 after release is inside the dead zone. Player 1 ends one card left,
        // on Schimblo.
        Play.Do("press 1 Move -1 0", "wait 1", "press 1 Move -0.8 0", "wait 1", "release 1 Move", "wait 1", "press 1 Move 0.4 0", "wait 1", "release 1 Move", "wait 1");
        Assert.Contains("Schimblo P1 Highlight: P1 Cursor", Play.Look());
        // NextSong opens player 1's stat window on the hovered card, and each Move refreshes it:
        // Enyo, then back through Schimblo to Alma, then Chuck.
        Play.Tap(1, "NextSong");
        Assert.Contains("P1 Stats Name: Schimblo", Play.Look());
        Assert.Contains("P1 Strength: Strength: glarp invulgnarp", Play.Look());
        Move(1, -1);
        Assert.Contains("P1 Stats Name: Enyo", Play.Look());
        Move(1, 1);
        Move(1, 1);
        Assert.Contains("P1 Stats Name: Alma", Play.Look());
        Move(1, 1);
        Assert.Contains("P1 Stats Name: Chuck", Play.Look());
        // A second NextSong closes the window, so moving on to Vanessa shows no stat rows.
        Play.Tap(1, "NextSong");
        Move(1, 1);
        var look = Play.Look();
        Assert.Contains("Vanessa P1 Highlight", look);
        Assert.DoesNotContain("P1 Stats", look);
    }

    // Confirm locks a cursor, cancel unlocks it and then goes back; the ready button ignores the press that showed it.
    [Fact]
    public void CharacterSelect_ConfirmCancelReadyGuardAndBack()
    {
        Play.Boot();
        ToCharacterSelect();
        // Player 1 starts on Alma and is locked there, so the Move that follows changes nothing.
        Play.Tap(1, "Confirm");
        Move(1, 1);
        Assert.Contains("Alma P1 Highlight: P1 Locked", Play.Look());
        Play.Tap(2, "Confirm");
        // With both players locked the Ready image appears, yet 70 frames later the scene is
        // unchanged: the confirm that locked player 2 is not taken as a ready press.
        Play.Do("wait 70");
        Assert.Equal(Scenes.CharacterSelect, Scene);
        Assert.Contains("image Ready", Play.Look());
        // The first cancel unlocks player 2 on Alma and hides Ready.
        Play.Tap(2, "Cancel");
        var look = Play.Look();
        Assert.Contains("Alma P2 Highlight: P2 Cursor", look);
        Assert.DoesNotContain("image Ready", look);
        int steps = Steps;
        // A cancel with no lock left highlights Back; 32 frames later stage select is loaded and
        // the tracker is one step lower.
        Play.Tap(2, "Cancel");
        Assert.Contains("Back: Back Button Highlighted", Play.Look());
        Play.Do("wait 32");
        Assert.Equal((Scenes.StageSelect, steps - 1), (Scene, Steps));
    }

    // The tracker steps forward on the menu's load and back once on stage select's back, however often it is pressed;
    // LoadStageSelect follows the chosen stage.
    [Fact]
    public void SceneTracker_StepsAndLoadStageSelectUsesChosenStage()
    {
        Play.Boot();
        ToStageSelect();
        Assert.Equal(1, Steps);
        // Both players cancel in the same frame, yet the tracker drops only once, from 1 to 0.
        Play.Do("press 1 Cancel", "press 2 Cancel", "wait 1", "release 1 Cancel", "release 2 Cancel", "wait 31");
        Assert.Equal((Scenes.Menu, 0), (Scene, Steps));
        ToCharacterSelect();
        int steps = Steps;
        // A new LoadStageSelect, wired to the shared tracker, loads Battle (the scene of the stage
        // confirmed in ToCharacterSelect) and steps the tracker forward once.
        Scenes.Add<LoadStageSelect>(Scenes.Obj("Stage Loader"), ("trackerSO", Scenes.SceneTracker)).Load();
        Play.Do("wait 1");
        Assert.Equal((Scenes.Battle, steps + 1), (Scene, Steps));
    }
}
