// Fighter moves, hits and the thrown shield, played in a battle of Alma (player 1) against Chuck (player 2).
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using S = PlayerState;

public class FighterTests
{
    static PlayerController F(int p) => Host.Fighter(p);
    static PlayerStateMachine Sm(int p) => F(p).GetComponent<PlayerStateMachine>();
    static S St(int p) => Sm(p).CurrentState;
    static float Vx(int p) => F(p).GetComponent<Rigidbody2D>().linearVelocityX;
    static ShieldProjectileHitsript Thrown => Object.FindFirstObjectByType<ShieldProjectileHitsript>();

    static void Battle(int frames = 210)
    {
        Play.Battle(1, 2);
        Play.Do($"wait {frames}");
    }

    // Frames until fighter p leaves state s.
    static int Span(int p, S s)
    {
        int n = 0;
        while (St(p) == s && n++ < 300)
            Play.Do("wait 1");
        return n;
    }

    static void Throw(int p) => Play.Do($"press {p} Block", "wait 4", $"press {p} Attack", "wait 1", $"release {p} Attack", $"release {p} Block", "wait 1");

    // After the countdown a fighter dashes in and swings.
    [Fact]
    public void Battle_FighterDashesThenSwings()
    {
        Battle();
        float x = F(1).transform.position.x;
        Play.Do("press 1 Move 1 0", "wait 1", "release 1 Move");
        Assert.Equal((S.Dashing, 14f), (St(1), Vx(1)));
        Play.Do("wait 20");
        Assert.True(F(1).transform.position.x > x + 1f);
        Play.Tap(1, "Attack");
        Play.Do("wait 5");
        Assert.Equal(S.AttackActive, St(1));
    }

    // A landed swing stuns the defender, pushes the attacker back and shows the hit effects.
    [Fact]
    public void Hit_StunsDefenderRecoilsAttackerAndShowsEffects()
    {
        Battle();
        Play.Tap(1, "Attack");
        Play.Do("wait 5", "touch 1 hitbox", "wait 1");
        Assert.Equal((S.Hitstun, 0), (St(2), F(2).GetPlayerHealth()));
        Assert.Equal((8.5f, -5f), (Vx(2), Vx(1)));
        Assert.True(Sm(1).IsInHitstop);
        var shown = Object.FindFirstObjectByType<VFXManager>().GetComponentsInChildren<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToList();
        Assert.Contains("Normal Hit VFX(Clone)", shown);
        Assert.Contains("Shockwave VFX(Clone)", shown);
        Assert.DoesNotContain("Block Held VFX(Clone)", shown);
    }

    // A shield thrown from a guard flies on, stops on an open fighter and staggers it.
    [Fact]
    public void ShieldThrow_FliesAndStaggersOpenFighter()
    {
        Battle();
        Throw(1);
        Assert.Equal((S.ShieldThrow, 2), (St(1), F(1).GetPlayerShield()));
        float x = Thrown.transform.position.x;
        Play.Do("wait 3");
        Assert.True(Thrown.transform.position.x > x);
        Play.Do("touch 1 shield", "wait 1");
        Assert.Equal(S.ReceivePushBlock, St(2));
        Assert.Equal(0f, Thrown.GetComponent<Rigidbody2D>().linearVelocityX);
    }

    // Presses last bufferWindowTicks (6) ticks; nothing is read while the countdown locks input.
    [Fact]
    public void Input_BufferWindowAndCountdownLock()
    {
        Battle(165);
        Play.Do("press 1 Attack", "press 1 Block", "wait 1", "release 1 Attack", "wait 3");
        Assert.Equal(S.Idle, St(1));
        Play.Do("wait 2");
        Assert.Equal(S.Blocking, St(1));
        Play.Do("release 1 Block", "wait 40", "press 1 Move 1 0", "wait 1", "release 1 Move", "wait 6");
        Play.Tap(1, "Attack");
        Play.Do("wait 10");
        Assert.Equal(S.Idle, St(1));
        Play.Do("wait 10", "press 1 Move 1 0", "wait 1", "release 1 Move", "wait 7");
        Play.Tap(1, "Attack");
        Play.Do("wait 4");
        Assert.Equal(S.AttackStartup, St(1));
    }

    // Input inside the dead zone does not dash, outside it snaps to full speed; a held stick waits out the cooldown;
    // forward is toward the facing side, so player 2's dash at player 1 is its forward dash.
    [Fact]
    public void Dash_DeadZoneSnapCooldownAndFacing()
    {
        Battle();
        Play.Do("press 1 Move 0.2 0", "wait 3");
        Assert.Equal(S.Idle, St(1));
        Play.Do("press 1 Move -0.5 0", "wait 1");
        Assert.Equal((S.Dashing, -10f), (St(1), Vx(1)));
        Assert.Equal(10, Span(1, S.Dashing));
        Assert.Equal(8, Span(1, S.Idle));
        Assert.Equal(S.Dashing, St(1));
        Play.Do("press 2 Move -1 0", "wait 1");
        Assert.Equal((S.Dashing, -12f), (St(2), Vx(2)));
        Assert.Equal(12, Span(2, S.Dashing));
    }

    // Startup 6, active 28, recovery 3; held past ChargeStartFrames it charges, fully after ChargeCompleteFrames (45).
    [Fact]
    public void Attack_FrameDataAndCharge()
    {
        Battle();
        Play.Do("press 1 Attack", "wait 1", "release 1 Attack");
        Assert.Equal((6, 28, 3), (Span(1, S.AttackStartup), Span(1, S.AttackActive), Span(1, S.AttackRecovery)));
        Play.Do("press 1 Attack", "wait 12");
        Assert.Equal(S.AttackStartup, St(1));
        Play.Do("wait 1");
        Assert.Equal(S.AttackCharging, St(1));
        Play.Do("release 1 Attack", "wait 1");
        Assert.Equal((S.AttackActive, 9f, true), (St(1), Vx(1), Sm(1).IsCharging));
        Play.Do("wait 40", "press 1 Attack", "wait 57");
        Assert.False(Sm(1).AttackFullyCharged);
        Play.Do("wait 1");
        Assert.True(Sm(1).AttackFullyCharged);
        Play.Do("release 1 Attack", "wait 1");
        Assert.Equal((S.AttackActive, 12f), (St(1), Vx(1)));
    }

    // The shield is up after BlockStartFrames; a re-press inside the parry lockout opens no window, so the hit is
    // blocked; the registry ignores the same swing until 30 ticks pass; a charged hit breaks the guard.
    [Fact]
    public void Guard_LockoutRegistryAndChargedBreak()
    {
        Battle();
        Play.Do("press 1 Block", "wait 3");
        Assert.False(Sm(1).IsShieldActive);
        Play.Do("wait 1");
        Assert.True(Sm(1).IsShieldActive);
        Play.Do("release 1 Block", "wait 4", "press 2 Attack", "wait 1", "release 2 Attack", "wait 3", "press 1 Block", "wait 3", "touch 2 hitbox", "wait 1");
        Assert.Equal((S.ShieldStun, 2), (St(1), F(1).GetPlayerShield()));
        Play.Do("touch 2 hitbox", "wait 29");
        Assert.Equal(2, F(1).GetPlayerShield());
        Play.Do("touch 2 hitbox", "wait 1");
        Assert.Equal(1, F(1).GetPlayerShield());
        Play.Do("wait 30", "press 2 Attack", "wait 70", "release 2 Attack", "wait 1");
        Play.Do("touch 2 hitbox", "wait 1");
        Assert.Equal(S.Hitstun, St(1));
    }

    // Hitlag pauses state timers: a parry freezes hitlag 8 plus 8 before its 15 ticks, the attacker's swing lasts 28 + 8.
    [Fact]
    public void Hitlag_FreezesTimersAndParryAddsEight()
    {
        Battle();
        Play.Do("press 2 Attack", "wait 1", "release 2 Attack", "wait 2", "press 1 Block", "wait 4", "touch 2 hitbox", "wait 1");
        Assert.Equal(S.Parry, St(1));
        Assert.Equal(31, Span(1, S.Parry));
        Assert.Equal(4, Span(2, S.AttackActive));
    }

    // A thrown shield stuns a guarding fighter without costing a shield, and never counts as a parry.
    [Fact]
    public void ShieldThrow_AgainstGuard()
    {
        Battle();
        Play.Do("press 2 Block", "wait 1");
        Throw(1);
        Play.Do("touch 1 shield", "wait 1");
        Assert.Equal((S.ShieldStun, 4), (St(2), F(2).GetPlayerShield()));
    }

    // Armor absorbs normal hits for 15 ticks and registers the swing on the thrower; a charged hit, a shield throw or
    // any hit after the armor breaks it; the owner's hits are ignored; an untouched shield despawns after 40 ticks.
    [Fact]
    public void Projectile_ArmorClashOwnerAndDespawn()
    {
        Battle();
        HitboxData Hit(int owner, HitboxType type) => new HitboxData(owner, 1, 1, type, 1, 10f, 8, 12);
        Play.Do("press 1 Attack", "release 1 Attack");
        Throw(2);
        Thrown.ReceiveHit(Hit(1, HitboxType.Normal));
        Thrown.ReceiveHit(Hit(2, HitboxType.Charged));
        Play.Do("wait 1", "touch 1 hitbox", "wait 1");
        Assert.Equal(S.ShieldThrow, St(2));
        Thrown.ReceiveHit(Hit(1, HitboxType.Charged));
        Play.Do("wait 1");
        Assert.Null(Thrown);
        Play.Do("wait 20");
        Throw(2);
        Play.Do("wait 15");
        Thrown.ReceiveHit(Hit(1, HitboxType.Normal));
        Play.Do("wait 1");
        Assert.Null(Thrown);
        Play.Do("wait 20");
        Throw(2);
        Thrown.ReceiveHit(Hit(1, HitboxType.ShieldThrow));
        Play.Do("wait 1");
        Assert.Null(Thrown);
        Play.Do("wait 20");
        Throw(2);
        Play.Do("wait 28", "press 2 Block", "wait 10");
        Assert.Equal(S.Idle, St(2));
        Assert.NotNull(Thrown);
        Play.Do("wait 2");
        Assert.Equal(S.Blocking, St(2));
        Assert.Null(Thrown);
    }

    // A thrown shield sits on its thrower's hurtbox layer, the one the other shield looks for, so two shields touching both go.
    [Fact]
    public void ThrownShields_TouchingBothDespawn()
    {
        Battle();
        Play.Do("press 1 Block", "press 2 Block", "wait 4", "press 1 Attack", "press 2 Attack", "wait 1", "release 1 Attack", "release 2 Attack", "release 1 Block", "release 2 Block", "wait 1");
        Assert.Equal(2, Object.FindObjectsByType<ShieldProjectileHitsript>(FindObjectsSortMode.None).Length);
        Play.Do("touch 1 shield shield", "wait 1");
        Assert.Empty(Object.FindObjectsByType<ShieldProjectileHitsript>(FindObjectsSortMode.None));
    }

    // ForceResetRound drops a queued hit, removes the thrown shield, refills the shields and drops a full charge.
    [Fact]
    public void ForceResetRound_ClearsTheFight()
    {
        Battle();
        Play.Tap(2, "Attack");
        Throw(1);
        Play.Do("touch 2 hitbox");
        Sm(1).ForceResetRound();
        Play.Do("wait 2");
        Assert.Equal((S.Idle, 3), (St(1), F(1).GetPlayerShield()));
        Assert.Null(Thrown);
        Assert.False(Sm(1).IsShieldThrown);
        Play.Do("wait 40", "press 1 Attack", "wait 70");
        Assert.True(Sm(1).AttackFullyCharged);
        Sm(1).ForceResetRound();
        Assert.False(Sm(1).AttackFullyCharged || Sm(1).IsCharging);
    }
}
