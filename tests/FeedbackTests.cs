// Fighter feedback (sounds, voices, effects, shadow), the battle camera and the pause menu.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

public class FeedbackTests
{
    static Camera Cam => Camera.main;
    static Transform PanTarget => FightingCameraController.Instance.transform.Find("[FCC_PanBias]");

    static void Battle()
    {
        Play.Battle(1, 2);
        Play.Do("wait 215");
    }

    static void Swing() => Play.Do("press 1 Attack", "wait 1", "release 1 Attack", "wait 6", "touch 1 hitbox");

    // A dash and a hit: edge-triggered sounds, the hit voice line at the voice volume times the fighter's own, the fight call, self-clearing dash effects, the shadow.
    [Fact]
    public void Feedback_DashAndHit_PlaySoundsLinesAndEffects()
    {
        // A new run has no voice cooldown; Engine.Reset rewinds the clock but not this static.
        typeof(voiceLinePLayer).GetField("nextGlobalVoiceAllowedAt", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
        Battle();
        Assert.Equal("Fight", GameObject.Find("anouncerVoiceSource").GetComponent<AudioSource>().PlayedOneShots.Single().name);
        var p1 = Host.Fighter(1).transform;
        Play.Do("press 1 Move 1 0", "wait 1", "release 1 Move", "wait 1");
        var trail = GameObject.Find("Dash Trail(Clone)");
        var dust = Object.FindFirstObjectByType<VFXManager>().transform.Cast<Transform>().Single(t => t.name.StartsWith("Dash VFX") && t.gameObject.activeSelf);
        Assert.NotNull(trail);
        Play.Do("wait 22");
        Assert.True(trail == null);
        Assert.False(dust.gameObject.activeSelf);
        var shadow = p1.Find("[CharacterShadow]");
        Assert.Equal((p1.position.x, p1.position.y - 0.05f), (shadow.position.x, shadow.position.y));
        newSoundManager.Instance.setVoiceVolume(0.5f);
        Host.Fighter(2).GetComponentInChildren<voiceLinePLayer>().setVolume(0.5f);
        Swing();
        Play.Do("wait 12");
        Assert.Matches(@"sound Voice Source: Chuck Hit \d volume 0.25\n", Play.Look());
        var sounds = GameObject.Find("Sound Manager").GetComponentsInChildren<AudioSource>().SelectMany(s => s.PlayedOneShots).Select(c => c.name).ToList();
        Assert.Equal(new[] { "Dash Whoosh", "Swing", "Hitstun" }, sounds.Where(new[] { "Dash Whoosh", "Dash Swing", "Swing", "Hitstun" }.Contains));
        Assert.StartsWith("Chuck Hit", Host.Fighter(2).transform.Find("Voice Source").GetComponent<AudioSource>().clip.name);
    }

    // The pan follows the fighters; a blocked and a landed hit each zoom the camera in and it recovers; the scene's shake manager takes the impulse.
    [Fact]
    public void Camera_FollowsFightersAndZoomsOnBlockAndHit()
    {
        Battle();
        float pan = PanTarget.position.x;
        Play.Do("press 1 Move 1 0", "wait 1", "release 1 Move", "wait 30");
        Assert.True(PanTarget.position.x > pan + 0.5f);
        Assert.Equal((Host.Fighter(1).transform.position.x + 4f) / 2f, CameraAnchor.Instance.transform.position.x, 3);
        Assert.Equal(Cam.orthographicSize / 5f, GameObject.Find("Shape Slasher Sky").transform.localScale.x, 3);
        Assert.Equal((15f * PanTarget.position.x + Host.Fighter(1).transform.position.x + Host.Fighter(2).transform.position.x) / 17f, Cam.transform.position.x, 2);
        Play.Do("wait 180");
        foreach (var (guard, hits) in new[] { ("press 2 Block", 0), ("release 2 Block", 1) })
        {
            float size = Cam.orthographicSize;
            Play.Do(guard, "wait 30");
            Swing();
            Play.Do("wait 4");
            Assert.True(Cam.orthographicSize < size - 0.4f);
            Assert.Equal(hits, Object.FindObjectsByType<ScreenShakeManager>(FindObjectsSortMode.None).Single().GetComponent<CinemachineImpulseSource>().ImpulseCount);
            Play.Do("wait 70");
            Assert.True(Cam.orthographicSize >= size - 0.01f);
        }
        var group = Object.FindFirstObjectByType<CinemachineTargetGroup>();
        Object.FindFirstObjectByType<CameraTargetGroupManager>().AddTarget(Host.Fighter(1).transform);
        Assert.Equal((2f, 3f), (group.Targets.Last().Weight, group.Targets.Last().Radius));
    }

    // Menu (either player) pauses on the main page with the fighters' Move/Attack/Block off and Resume highlighted; moving
    // highlights the next button; Resume or Menu again unpauses with controls on, each time, after Sound -> Back and Controls -> Back too.
    [Fact]
    public void Pause_OpensAndCloses_ThreeTimes_ControlsComeBack()
    {
        Battle();
        var gui = GameObject.Find("Sound Manager").transform.GetChild(0);
        var main = gui.Find("Main Page").gameObject;
        var move = Host.Fighter(1).GetComponent<PlayerInput>().actions.FindAction("Move");
        foreach (var (opener, page, close) in new[] { (2, "Sound", "click Resume"), (1, "Controls", "press 2 Menu"), (1, null, "click Resume") })
        {
            float x = Host.Fighter(1).transform.position.x;
            Play.Tap(opener, "Menu");
            Play.Do("press 1 Move 1 0", "wait 1", "release 1 Move", "wait 20");
            Assert.True(main.activeInHierarchy);
            Assert.Equal((0f, x, false), (Time.timeScale, Host.Fighter(1).transform.position.x, move.enabled));
            Assert.Contains("Label: On Resume", Play.Look());
            if (page != null)
            {
                var shown = gui.Find(page + " Page").gameObject;
                Play.Do($"click {page}", "wait 1");
                Assert.True(shown.activeSelf && !main.activeSelf);
                Play.Do($"click {page}Back", "wait 1");
                Assert.True(main.activeSelf && !shown.activeSelf);
            }
            Play.Do("press 1 Move 0 -1", "wait 1", "release 1 Move", "wait 1");
            var look = Play.Look();
            Assert.Contains("Label: On Sound", look);
            Assert.Contains("Label: Resume", look);
            Play.Do(close, "wait 1", "release 2 Menu", "wait 1");
            Assert.Equal((false, 1f, true), (gui.gameObject.activeSelf, Time.timeScale, move.enabled));
            Play.Do("press 1 Move 1 0", "wait 1", "release 1 Move", "wait 20");
            Assert.True(Host.Fighter(1).transform.position.x > x + 1f);
        }
    }

    // The pause main page's Main Menu button unfreezes time and leads back to the main menu.
    [Fact]
    public void Pause_MainMenuButton_LeadsToMainMenu()
    {
        Battle();
        Play.Tap(1, "Menu");
        Play.Do("click MainMenu", "wait 200");
        Assert.Equal((Scenes.Menu, 1f), (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Time.timeScale));
    }

    // Zoom: 1.4-power curve from 5 to 8.5; pan: clamped inside the stage, centred when the view is wider; springs ease in, never overshoot.
    [Fact]
    public void FightingCamera_ZoomCurveStageClampAndSpring()
    {
        Battle();
        var fcc = FightingCameraController.Instance;
        fcc.SnapToSpawnPoints(new Vector3(-4f, 0f), new Vector3(4f, 0f));
        Assert.Equal(6.355f, Cam.orthographicSize, 3);
        fcc.SnapToSpawnPoints(Vector3.zero, Vector3.zero);
        Assert.Equal(5f, Cam.orthographicSize);
        fcc.SnapToSpawnPoints(new Vector3(-10f, 0f), new Vector3(10f, 0f));
        Assert.Equal(8.5f, Cam.orthographicSize);
        fcc.SnapToSpawnPoints(new Vector3(-20f, 0f), new Vector3(-18f, 0f));
        Assert.Equal(0f, PanTarget.position.x);
        fcc.SnapToSpawnPoints(new Vector3(-20f, 0f), new Vector3(-18f, 0f));
        Assert.Equal(-12f + Cam.orthographicSize * Cam.aspect, PanTarget.position.x, 3);
        var pans = new List<float> { PanTarget.position.x };
        var sizes = new List<float> { Cam.orthographicSize };
        for (int i = 0; i < 90; i++)
        {
            Play.Do("wait 1");
            pans.Add(PanTarget.position.x);
            sizes.Add(Cam.orthographicSize);
        }
        Assert.InRange(pans[1] - pans[0], 0.001f, 0.1f);
        Assert.InRange(sizes[1] - sizes[0], 0.0001f, 0.01f);
        Assert.True(pans.Zip(pans.Skip(1)).All(p => p.Second >= p.First) && sizes.Zip(sizes.Skip(1)).All(p => p.Second >= p.First));
        Assert.Equal(pans[60], pans[90], 3);
    }

    // Hits stack the framing boost by 0.18 to 0.7, blocks by 0.1 to 0.4, decaying after; the forwarded hit zoom caps at 1.1;
    // a camera switched to keeps its own framing.
    [Fact]
    public void DamageZoom_StacksBoostUpToCapThenDecays()
    {
        Battle();
        var framing = Object.FindFirstObjectByType<CinemachineGroupFraming>();
        var zoom = CinemachineDamageZoomController.Instance;
        var victim = Host.Fighter(2).transform;
        float size = Cam.orthographicSize;
        List<float> Stack(System.Action trigger)
        {
            var boosts = new List<float>();
            for (int i = 0; i < 5; i++)
            {
                trigger();
                Play.Do("wait 6");
                boosts.Add((float)System.Math.Round(framing.FramingSize - 0.8f, 2));
            }
            return boosts;
        }
        Assert.Equal(new[] { 0.18f, 0.36f, 0.54f, 0.7f, 0.7f }, Stack(() => zoom.TriggerDamageZoom(-1, victim)));
        Assert.Equal(size - 1.1f, Cam.orthographicSize, 3);
        Play.Do("wait 80");
        Assert.Equal((0.8f, size), (framing.FramingSize, Cam.orthographicSize));
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.4f }, Stack(() => zoom.TriggerBlockZoom(-1, victim)));
        Play.Do("wait 80");
        var second = new GameObject("Second Camera");
        second.AddComponent<CinemachineCamera>();
        framing = second.AddComponent<CinemachineGroupFraming>();
        framing.FramingSize = 0.5f;
        zoom.TriggerDamageZoom(-1, victim);
        Play.Do("wait 6");
        Assert.Equal(0.68f, framing.FramingSize, 3);
        Play.Do("wait 80");
        Assert.Equal(0.5f, framing.FramingSize);
    }

    // The anchor keeps to the fighters' midpoint and locks only while they are wider apart than the usable view.
    [Fact]
    public void CameraAnchor_LocksWhenFightersOutgrowTheView()
    {
        Battle();
        var anchor = CameraAnchor.Instance;
        void Apart(int dashes, int way = 1)
        {
            for (int i = 0; i < dashes; i++)
                Play.Do($"press 1 Move {-way} 0", $"press 2 Move {way} 0", "wait 1", "release 1 Move", "release 2 Move", "wait 20");
        }
        float Mid() => (Host.Fighter(1).transform.position.x + Host.Fighter(2).transform.position.x) / 2f;
        Apart(16);
        Assert.False(anchor.IsLocked);
        Apart(1);
        Assert.True(anchor.IsLocked);
        Assert.Equal(Mid(), anchor.transform.position.x, 3);
        Apart(2, -1);
        Assert.False(anchor.IsLocked);
        Assert.Equal(Mid(), anchor.transform.position.x, 3);
    }
}
