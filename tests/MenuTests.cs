// Menu music and saved sound settings, the main menu, and the two options pages.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test plays the game as a player would, through Play's presses, taps, clicks and frame
/// waits. It then checks the selected object, the text Play.Look returns for what is shown, or the
/// sound manager's values. Waits are counted in frames, so changing a menu delay changes the counts
/// here.
/// </summary>
public class MenuTests
{
    static newSoundManager Sound => newSoundManager.Instance;
    /// <summary>
    /// Null when no PersistentMenuMusic exists, as after the winner scene loads.
    /// </summary>
    static AudioSource MenuMusic => PersistentMenuMusic.Instance?.AudioSource;
    /// <summary>
    /// Collects the AudioSource of every active object tagged Music Source; in battle the tests
    /// expect exactly one.
    /// </summary>
    static AudioSource[] MusicSources => GameObject.FindGameObjectsWithTag("Music Source").Select(g => g.GetComponent<AudioSource>()).ToArray();
    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    /// <summary>
    /// Press, one frame, release, one frame: each call is a single fresh stick step, since a stick
    /// held on a slider repeats (see the hold test below).
    /// </summary>
    static void Move(float x, int device = 1) => Play.Do($"press {device} Move {x} 0", "wait 1", $"release {device} Move", "wait 1");

    /// <summary>
    /// From the Play button, one step right selects OptionsButton, as the selection test shows, and
    /// Confirm opens it.
    /// </summary>
    static void OpenOptions()
    {
        Move(1);
        Play.Tap(1, "Confirm");
    }

    // P1 Alma against P2 Vanessa, the song left on Random.
    static void ToBattle()
    {
        // Confirms Play; 62 frames is the same wait the main menu test needs before the stage
        // select scene is active.
        Play.Tap(1, "Confirm");
        Play.Do("wait 62");
        Play.Tap(1, "Confirm");
        Play.Do("wait 92");
        Play.Tap(1, "Confirm");
        Move(1, 2);
        Move(1, 2);
        Play.Tap(2, "Confirm");
        Play.Tap(1, "Confirm");
        // Only after 320 frames is the battle scene expected to be active.
        Play.Do("wait 320");
        Assert.Equal(Scenes.Battle, SceneManager.GetActiveScene().name);
    }

    static void OpenPauseSoundPage() => Play.Do("press 1 Menu", "wait 1", "release 1 Menu", "wait 1", "click Sound", "wait 1");

    [Fact]
    public void MenuThemePlays_AndASavedVolumeIsHeardOnTheNextRun()
    {
        Play.Boot();
        Assert.True(MenuMusic.isPlaying);
        Assert.Same(Sound.MenuTheme, MenuMusic.clip);
        // The change reaches the playing menu source at once, not only on the next scene.
        Sound.setMusicVolume(0.4f);
        Assert.Equal(0.4f, MenuMusic.volume, 3);
        // Reloading the menu scene must not add a second music object or sound manager, and the
        // theme keeps playing.
        SceneManager.LoadScene(Scenes.Menu);
        Play.Do("wait 1");
        Assert.Single(Object.FindObjectsByType<PersistentMenuMusic>(FindObjectsSortMode.None));
        Assert.Single(Object.FindObjectsByType<newSoundManager>(FindObjectsSortMode.None));
        Assert.True(MenuMusic.isPlaying);
        // Boots again as a fresh run; 0.4 must come back from saved settings into both the manager
        // and the playing source.
        Scenes.Boot();
        Assert.Equal(0.4f, Sound.musicVolume, 3);
        Assert.True(MenuMusic.isPlaying);
        Assert.Equal(0.4f, MenuMusic.volume, 3);
    }

    [Fact]
    public void MainMenu_OpensAndCancelsControls_QuitsAndLoadsStageSelect()
    {
        Play.Boot();
        // The frame counts in these tests match this rate: the 0.4 s repeat delay in the hold test
        // is 24 frames.
        Assert.Equal(60, Application.targetFrameRate);
        // Two steps right from Play reach the third button, whose Confirm shows the controls
        // layout image.
        Move(1);
        Move(1);
        Play.Tap(1, "Confirm");
        Assert.Contains("image ControlsMenu: Controls Layout", Play.Look());
        Play.Tap(1, "Cancel");
        Assert.DoesNotContain("ControlsMenu", Play.Look());
        // After Cancel, two more steps reach QuitButton, the fifth button.
        Move(1);
        Move(1);
        Assert.Equal("QuitButton", Selected.name);
        Play.Tap(1, "Confirm");
        // The run goes on after Quit, which the rest of this test relies on: four steps left from
        // the fifth button reach the first.
        Assert.True(Application.isQuitting);
        for (int i = 0; i < 4; i++)
            Move(-1);
        Assert.Equal("PlayButton", Selected.name);
        Play.Tap(1, "Confirm");
        Play.Do("wait 62");
        Assert.Equal(Scenes.StageSelect, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Options_StepsTheMasterSliderIntoTheSoundManager_AndCloses()
    {
        Play.Boot();
        OpenOptions();
        // The SFX slider starts at 0.25; master starts at 1, one 0.05 step above the 0.95 checked
        // below.
        Assert.Contains("slider SFX Slider: 0.25", Play.Look());
        // The first Confirm enters the Sound tab and the second picks the master row, so one step
        // left lowers master from 1 to 0.95.
        Play.Tap(1, "Confirm");
        Play.Tap(1, "Confirm");
        Move(-1);
        Assert.Contains("slider Master Slider: 0.95", Play.Look());
        // The slider writes straight into the sound manager, with no apply step in between.
        Assert.Equal(0.95f, Sound.masterVolume, 3);
        for (int i = 0; i < 3; i++)
            Play.Tap(1, "Cancel");
        Assert.DoesNotContain("Master Label", Play.Look());
        // Closing options leaves OptionsButton selected, so one step right lands on
        // ControlsButton.
        Move(1);
        Assert.Equal("ControlsButton", Selected.name);
    }

    // Tabs clamp, Confirm only enters the Sound tab, sound rows wrap, Cancel backs out one level.
    [Fact]
    public void OptionsNavigation_ClampsTabs_WrapsRows_AndBacksOut()
    {
        Play.Boot();
        OpenOptions();
        // Four steps right stop on the last tab, Advanced, instead of wrapping.
        for (int i = 0; i < 4; i++)
            Move(1);
        Assert.Contains("Advanced Text: Advanced", Play.Look());
        // Confirm on Advanced enters nothing, so the next left step changes tab to How to Play.
        Play.Tap(1, "Confirm");
        Move(-1);
        Assert.Contains("image How to Play Panel: How to Play", Play.Look());
        Move(-1);
        Move(-1);
        // Back on the Sound tab, Confirm enters it; the left step from the master row lands on the
        // voice row, which Confirm picks and lowers once.
        Play.Tap(1, "Confirm");
        Move(-1);
        Play.Tap(1, "Confirm");
        Move(-1);
        // Cancel leaves the voice row, and the right step returns to master, which then ends one
        // step down too.
        Play.Tap(1, "Cancel");
        Move(1);
        Play.Tap(1, "Confirm");
        Move(-1);
        Assert.Equal((0.95f, 0.95f), (Sound.voiceVolume, Sound.masterVolume));
    }

    // A held stick steps at once, again after 0.4 s, then every 0.1 s.
    [Fact]
    public void OptionsSlider_HoldRepeatsAfterDelayThenAtInterval()
    {
        Play.Boot();
        OpenOptions();
        Play.Tap(1, "Confirm");
        Play.Tap(1, "Confirm");
        // The first step comes on the press frame itself: master goes from 1 to 0.95.
        Play.Do("press 1 Move -1 0", "wait 1");
        Assert.Equal(0.95f, Sound.masterVolume, 3);
        // The first repeat lands 24 frames after the first step, which is 0.4 s at 60 frames a
        // second.
        Play.Do("wait 23");
        Assert.Equal(0.95f, Sound.masterVolume, 3);
        Play.Do("wait 1");
        Assert.Equal(0.9f, Sound.masterVolume, 3);
        // Later repeats are 6 frames (0.1 s) apart: 0.9 holds for 5 frames and drops to 0.85 on
        // the sixth.
        Play.Do("wait 5");
        Assert.Equal(0.9f, Sound.masterVolume, 3);
        Play.Do("wait 1");
        Assert.Equal(0.85f, Sound.masterVolume, 3);
        // Releasing resets the hold, so a new press steps at once to 0.8.
        Play.Do("release 1 Move", "wait 1", "press 1 Move -1 0", "wait 1");
        Assert.Equal(0.8f, Sound.masterVolume, 3);
    }

    // Setters clamp to 0..1, and a saved value out of range is clamped when the next run loads it.
    [Fact]
    public void Volumes_AreClampedWhenSetAndWhenLoaded()
    {
        Play.Boot();
        // Setters clamp: 1.5 gives 1 and -0.2 gives 0.
        Sound.setMasterVolume(1.5f);
        Sound.setSfxVolume(-0.2f);
        Sound.setVoiceVolume(0.6f);
        Assert.Equal((1f, 0f), (Sound.masterVolume, Sound.sfxVolume));
        // Writes the saved music value directly, bypassing the setter, so only the load can clamp
        // 4 down to 1.
        PlayerPrefs.SetFloat("Audio.MusicVolume", 4f);
        PlayerPrefs.Save();
        Scenes.Boot();
        // Master and SFX keep their clamped values across the new run.
        Assert.Equal((1f, 0f, 1f), (Sound.masterVolume, Sound.sfxVolume, Sound.musicVolume));
        // With master at 1, the announcer source plays at the saved voice volume of 0.6.
        Assert.Equal(0.6f, GameObject.Find("anouncerVoiceSource").GetComponent<AudioSource>().volume, 3);
    }

    // The winner screen removes the menu music, credits bring it back, a silent scene ends all music.
    [Fact]
    public void WinnerAndSilentScenesStopMenuMusic_CreditsBringItBack()
    {
        Play.Boot();
        // Loading the winner scene directly removes the persistent menu music, and the scene's own
        // source plays Chuck Theme.
        SceneManager.LoadScene(Scenes.Winner);
        Play.Do("wait 2");
        Assert.Null(PersistentMenuMusic.Instance);
        Assert.Equal("Chuck Theme", MusicSources.Single(s => s.isPlaying).clip.name);
        // After 190 frames Confirm is accepted, and 62 frames later the credits scene is active.
        Play.Do("wait 190");
        Play.Tap(1, "Confirm");
        Play.Do("wait 62");
        Assert.Equal(Scenes.Credits, SceneManager.GetActiveScene().name);
        // Credits bring the menu theme back on a persistent source.
        Assert.True(MenuMusic.isPlaying);
        Assert.Same(Sound.MenuTheme, MenuMusic.clip);
        // The versus scene leaves no music source playing.
        SceneManager.LoadScene(Scenes.Versus);
        Play.Do("wait 1");
        Assert.DoesNotContain(MusicSources, s => s.isPlaying);
    }

    // On Random, each battle plays one track from the KO themes and the fighters' own themes, at half volume.
    [Fact]
    public void RandomBattleTrack_ComesFromKOThemesAndTheFightersThemes()
    {
        Play.Boot();
        ToBattle();
        // Seeding Unity's Random makes the five picks repeatable; the three expected names are
        // what this seed gives over five reloads.
        Random.InitState(0);
        var played = new HashSet<string>();
        for (int i = 0; i < 5; i++)
        {
            // Each reload of the battle scene picks its track anew.
            SceneManager.LoadScene(Scenes.Battle);
            Play.Do("wait 1");
            var music = MusicSources.Single();
            Assert.True(music.isPlaying);
            // Battle music plays at half the music volume: 0.5 here, and 0.15 when the pause test
            // sets music to 0.3.
            Assert.Equal(0.5f, music.volume, 3);
            played.Add(music.clip.name);
        }
        Assert.Equal(new[] { "Alma Theme", "DradeVex KO Theme", "TelleDor Knockout" }, played.OrderBy(n => n));
    }

    // The pause menu's sound page links its named sliders and closes on Escape or the gamepad's East.
    [Fact]
    public void PauseSoundPage_SlidersSetVolumes_EscapeOrEastCloses()
    {
        Play.Boot();
        ToBattle();
        OpenPauseSoundPage();
        Assert.Contains("slider SfxSlider: 0.25", Play.Look());
        // Setting the slider value in code is enough to update the manager and the battle track,
        // which plays at half: 0.3 gives 0.15.
        Object.FindObjectsByType<Slider>(FindObjectsSortMode.None).Single(s => s.name == "MusicSlider").value = 0.3f;
        Assert.Equal(0.3f, Sound.musicVolume, 3);
        Assert.Equal(0.15f, MusicSources.Single().volume, 3);
        // Escape closes the page and leaves the pause menu's Sound button selected.
        Play.Do("key escape", "wait 1");
        Assert.DoesNotContain("MusicSlider", Play.Look());
        Assert.Equal("Sound", Selected.name);
        // Menu closes the pause menu, so the helper reopens it from scratch, and the slider then
        // reads back the stored 0.3.
        Play.Do("press 1 Menu", "wait 1", "release 1 Menu", "wait 1");
        OpenPauseSoundPage();
        Assert.Contains("slider MusicSlider: 0.3", Play.Look());
        Play.Do("button east", "wait 1");
        Assert.DoesNotContain("MusicSlider", Play.Look());
    }

    // The Sound page's Controls button (openControls) leaves the controls page showing and the options page hidden.
    [Fact]
    public void PauseOpenControls_ShowsControlsPage_HidesOptionsPage()
    {
        Play.Boot();
        ToBattle();
        OpenPauseSoundPage();
        // GameObject.Find only finds active objects, so a null Sound Page shows it is not active.
        Play.Do("click SoundControls", "wait 1");
        Assert.NotNull(GameObject.Find("Controls Page"));
        Assert.Null(GameObject.Find("Sound Page"));
    }

    // The legacy SFX pool takes the next free source in turn, skipping busy ones, at the saved volume; all eight busy, it reuses the next.
    [Fact]
    public void SfxPool_RoundRobin_ReusesWhenAllBusy()
    {
        Play.Boot();
        ToBattle();
        Sound.setSfxVolume(0.5f);
        var pool = Object.FindFirstObjectByType<soundManager>().transform;
        var sources = Enumerable.Range(0, 8).Select(i => pool.Find($"SFX_{i}").GetComponent<AudioSource>()).ToArray();
        var clip = Scenes.Sound("Long", 1f);
        var blip = Scenes.Sound("Blip", 0.1f);
        // Nine long clips fill sources 0 to 7, and the ninth, with all busy, reuses source 0; the
        // null call plays nothing and does not advance the turn.
        for (int i = 0; i < 9; i++)
            soundManager.playSfx(clip);
        soundManager.playSfx(null);
        // After 70 frames every source is free: the long clip goes to source 1, six blips to
        // sources 2 to 7 and the seventh to source 0.
        Play.Do("wait 70");
        soundManager.playSfx(clip);
        for (int i = 0; i < 7; i++)
            soundManager.playSfx(blip);
        // Ten frames later the blips are done but source 1 still plays, so the last blip skips it
        // for source 2, giving counts 3, 2, 3 and then 2 for the rest.
        Play.Do("wait 10");
        soundManager.playSfx(blip);
        Assert.Equal(new[] { 3, 2, 3, 2, 2, 2, 2, 2 }, sources.Select(s => s.PlayedOneShots.Count));
        // Every source plays at the 0.5 SFX volume set above.
        Assert.All(sources, s => Assert.Equal(0.5f, s.volume, 3));
    }

    // The selected main-menu button rises and shows its chibi art; moving on lowers it and snaps its text back, so selections never drift.
    [Fact]
    public void MenuButtonSelection_RaisesShowsChibi_WithoutDrift()
    {
        Play.Boot();
        var look = Play.Look();
        // The selected button's text is raised to y 5 and its chibi image is shown.
        Assert.Contains("text PlayButton Text: Play (y 5)", look);
        Assert.Contains("image PlayButton Chibi: Play Chibi", look);
        // Moving to Options lowers Play's text to 0 and hides Play's chibi.
        Play.Do("press 1 Move 1 0", "wait 1", "release 1 Move", "wait 1");
        look = Play.Look();
        Assert.Contains("text PlayButton Text: Play (y 0)", look);
        Assert.Contains("text OptionsButton Text: Options (y 5)", look);
        Assert.Contains("image OptionsButton Chibi: Options Chibi", look);
        Assert.DoesNotContain("Play Chibi", look);
        // Back to Play and off it again: button and text both end at exactly y 0, so repeated
        // raising and lowering leaves no offset.
        Play.Do("press 1 Move -1 0", "wait 1", "release 1 Move", "wait 1", "press 1 Move 1 0", "wait 1", "release 1 Move", "wait 1");
        Assert.Equal((0f, 0f), (GameObject.Find("PlayButton").transform.position.y, GameObject.Find("PlayButton Text").transform.position.y));
    }
}
