// Battle setup, the round loop on GameTimer ticks with its HUD, and the legacy loop standing aside.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RoundTests
{
    static RoundManager Rounds => RoundManager.Instance;
    static string Banner => Rounds.matchIndicator.text;
    static PlayerUISpawner Hud => Object.FindFirstObjectByType<PlayerUISpawner>();
    static float Pip(List<GameObject> pips, int i) => pips[i].GetComponent<Slider>().value;
    /// <summary>
    /// Reads InputDisabled from the handler on the fighter spawned for that player; the countdown
    /// and round-over tests check both sides with it.
    /// </summary>
    static bool Locked(int player) => Host.Fighter(player).GetComponent<PlayerInputHandler>().InputDisabled;
    static PlayerState State(int player) => Host.Fighter(player).GetComponent<PlayerStateMachine>().CurrentState;
    /// <summary>
    /// Names of each clip the announcer source has played as a one-shot; the tests compare the
    /// whole array, so an extra or repeated line fails them.
    /// </summary>
    static string[] Announced => GameObject.Find("anouncerVoiceSource").GetComponent<AudioSource>().PlayedOneShots.Select(c => c.name).ToArray();

    // Chuck against Schimblo, as character and stage select leave it.
    static void Battle(int stage = 0) => Play.Battle(2, 7, stage);

    // The players swing together and each one's sword touches the other once it is out.
    static void Swing(params int[] players)
    {
        // All presses go in before the one shared wait, so every listed player's attack starts on
        // the same frame; with both players listed this gives the double KO.
        foreach (int p in players)
            Play.Do($"press {p} Attack");
        Play.Do("wait 1");
        foreach (int p in players)
            Play.Do($"release {p} Attack");
        // Seven frames pass before the touches, and callers add their own waits after Swing
        // returns.
        Play.Do("wait 6");
        foreach (int p in players)
            Play.Do($"touch {p} hitbox");
    }

    [Fact]
    public void Setup_SpawnsPickedFightersOnPickedStageWithHud()
    {
        // Stage index 2 should leave Lab Smackdown as the only active child of Stages, and the
        // fighters start mirrored at x -4 and 4.
        Battle(2);
        Play.Do("wait 2");
        var look = Play.Look();
        Assert.Contains("image P1 Icon: Chuck Icon", look);
        Assert.Contains("image P2 Icon: Schimblo Icon", look);
        Assert.Contains("fighter 1: x -4.00", look);
        Assert.Contains("fighter 2: x 4.00", look);
        Assert.StartsWith("Schimblo", Host.Fighter(2).name);
        Assert.Equal(14, Host.Fighter(2).transform.Find("Hitbox").gameObject.layer);
        var stages = GameObject.Find("Stages").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name);
        Assert.Equal(new[] { "Lab Smackdown" }, stages);
        Assert.Equal(new Color32(54, 52, 54, 255), (Color32)GameObject.Find("Floor").GetComponent<SpriteRenderer>().color);
        // Player 2's HUD holds four shield pips and five round pips; five matches the point that
        // ends the match in the double-KO test.
        Assert.Equal((4, 5), (Hud.player2ShieldUI.Count, Hud.player2roundUI.Count));
    }

    [Fact]
    public void Round_BlockedHitCostsShieldPipAndKoScoresRoundPip()
    {
        Battle();
        // Frame 207 is one past the frame where the countdown clears GO!, so input is open; block
        // is held five frames before the swing.
        Play.Do("wait 207", "press 2 Block", "wait 5");
        Swing(1);
        Play.Do("wait 2");
        // Of the four shield pips, the blocked hit empties only the last, index 3, and index 2
        // stays full.
        Assert.Equal((1f, 0f), (Pip(Hud.player2ShieldUI, 2), Pip(Hud.player2ShieldUI, 3)));
        // Once block is released, one unblocked hit takes player 2's health to 0 and ends the
        // round, filling player 1's first round pip.
        Play.Do("release 2 Block", "wait 40");
        Swing(1);
        Play.Do("wait 10");
        Assert.Equal("PLAYER 1\nWINS ROUND", GameObject.Find("Countdown").GetComponent<TMP_Text>().text);
        Assert.Equal((1f, 0f), (Hud.player1HealthUI.GetComponent<Slider>().value, Hud.player2HealthUI.GetComponent<Slider>().value));
        Assert.Equal((1f, 0f, 0f), (Pip(Hud.player1roundUI, 0), Pip(Hud.player1roundUI, 1), Pip(Hud.player2roundUI, 0)));
    }

    [Fact]
    public void Monkey_TurnsItselfOffBesideRoundManager()
    {
        Battle();
        Play.Do("wait 30");
        // Frame 30 falls before the countdown's first "2" at frame 50, so the banner should still
        // be empty.
        Assert.Equal("", Banner);
        Assert.False(GameObject.Find("Monkey").GetComponent<Monkey>().enabled);
    }

    // The first countdown: blank, 2, 1, GO! with the fight line once, then play; input stays locked until GO!.
    [Fact]
    public void Countdown_ShowsCountThenGo_InputLockedUntilGo()
    {
        Battle();
        // Counted from the battle load: blank through frame 49, "2" at 50, still "1" at 169, GO!
        // from 170 through 205, blank at 206; the tap below spans frames 50 to 52.
        Play.Do("wait 49");
        Assert.Equal("", Banner);
        Assert.True(Locked(1) && Locked(2));
        Play.Do("wait 1");
        Assert.Equal("2", Banner);
        Play.Tap(1, "Attack");
        Play.Do("wait 3");
        // The attack tapped during the lock must leave player 1 Idle rather than start a swing.
        Assert.Equal(PlayerState.Idle, State(1));
        Play.Do("wait 114");
        // No announcer line plays before GO!; "Fight" comes with it and only once.
        Assert.Equal(("1", 0), (Banner, Announced.Length));
        Play.Do("wait 1");
        Assert.Equal("GO!", Banner);
        Assert.False(Locked(1) || Locked(2));
        Play.Do("wait 35");
        Assert.Equal("GO!", Banner);
        Play.Do("wait 1");
        Assert.Equal("", Banner);
        Assert.Equal(new[] { "Fight" }, Announced);
    }

    // After a KO the wipe resets the fighters once and the next countdown (READY, START!) runs on time.
    [Fact]
    public void RoundOver_ResetsOnce_NextCountdownOnTime()
    {
        Battle();
        // Swing(2) lets player 2 hit player 1. From the touch: both locked by frame 2, win banner
        // by 10, READY by 84 with both fighters back at ±4 and Idle, START! by 143, and clear with
        // input open by 179.
        Play.Do("wait 207");
        Swing(2);
        Play.Do("wait 2");
        Assert.True(Locked(1) && Locked(2));
        Play.Do("wait 8");
        Assert.Equal("PLAYER 2\nWINS ROUND", Banner);
        Assert.Equal((0, 1), (Rounds.GetPlayerOnePoints(), Rounds.GetPlayerTwoPoints()));
        Play.Do("wait 74");
        Assert.Equal("READY", Banner);
        var look = Play.Look();
        Assert.Contains("fighter 1: x -4.00 state Idle", look);
        Assert.Contains("fighter 2: x 4.00 state Idle", look);
        Play.Do("wait 59");
        Assert.Equal("START!", Banner);
        Play.Do("wait 36");
        Assert.Equal("", Banner);
        Assert.False(Locked(1) || Locked(2));
    }

    // A double KO gives both a point but never past 4; match point at 4; five points end the match once.
    [Fact]
    public void DoubleKo_CapsAtFour_ThenMatchOverLoadsWinnerOnce()
    {
        Battle();
        Play.Do("wait 207");
        // Each pass waits 180 frames after the touches, one past the 179 that the round-over test
        // needs for the next round's input to open.
        for (int round = 0; round < 3; round++)
        {
            Swing(1, 2);
            Play.Do("wait 180");
        }
        Assert.Equal((3, 3), (Rounds.GetPlayerOnePoints(), Rounds.GetPlayerTwoPoints()));
        Assert.False(Rounds.PlayerOneOnMatchPoint || Rounds.PlayerTwoOnMatchPoint);
        Swing(1, 2);
        Play.Do("wait 10");
        // The fourth double KO shows DOUBLE KO! and scores both players, taking each to 4 and onto
        // match point.
        Assert.Equal("DOUBLE KO!", Banner);
        Play.Do("wait 170");
        Assert.True(Rounds.PlayerOneOnMatchPoint && Rounds.PlayerTwoOnMatchPoint);
        Swing(1, 2);
        Play.Do("wait 180");
        // The fifth double KO leaves both at 4, so a double KO cannot give the winning fifth
        // point.
        Assert.Equal((4, 4), (Rounds.GetPlayerOnePoints(), Rounds.GetPlayerTwoPoints()));
        // Match Point is announced once, though both players reached it together and stayed on it
        // for another round.
        Assert.Equal(new[] { "Fight", "Match Point" }, Announced);
        int steps = Scenes.SceneTracker.tracker;
        // A single KO by player 1 gives the fifth point; 120 frames later Winner is active and the
        // tracker has stepped exactly once.
        Swing(1);
        Play.Do("wait 120");
        Assert.Equal(Scenes.Winner, SceneManager.GetActiveScene().name);
        Assert.Equal(steps + 1, Scenes.SceneTracker.tracker);
        // The winner record holds player 1's character ID, 2 (Chuck), and player number 1.
        Assert.Equal((2, 1), (Scenes.WinnerAsset.getWinnerCharacter(), Scenes.WinnerAsset.GetWinnerPlayer()));
    }
}
