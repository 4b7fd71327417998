// The start's part of Unity's player: turns typed lines into frames, device input, pointer clicks
// and the physics engine's trigger messages, and prints what the screen shows and plays.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// The line is split on spaces with empty entries dropped, so repeated spaces are harmless.
    /// Blank lines and lines starting with # are ignored. Each case's when clause checks the word
    /// count, so a line that fails every guard reaches the unknown-command message. The numbers go
    /// through int.Parse and float.Parse, which throw on text that is not a number.
    /// </summary>
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;
        switch (words[0])
        {
            case "wait" when words.Length == 2:
                Engine.Frames(int.Parse(words[1]));
                return;
            // The command takes a player, an action and an optional x and y. "press 1 Move 0.5 0"
            // sends (0.5, 0); the three-word form sends a zero vector.
            case "press" when words.Length == 3 || words.Length == 5:
                var value = words.Length == 5 ? new Vector2(float.Parse(words[3]), float.Parse(words[4])) : Vector2.zero;
                InputSystem.Press(int.Parse(words[1]), words[2], value);
                return;
            case "release" when words.Length == 3:
                InputSystem.Release(int.Parse(words[1]), words[2]);
                return;
            case "key" when words.Length == 2 && words[1] == "escape":
                InputSystem.PressKey(Keyboard.current.escapeKey);
                return;
            case "button" when words.Length == 2 && words[1] == "east":
                // The device with id 1 must be a Gamepad, or the cast throws.
                InputSystem.PressKey(((Gamepad)InputSystem.GetDevice(1)).buttonEast);
                return;
            case "click" when words.Length == 2:
                Click(words[1], output);
                return;
            // "touch 1 hitbox" is player 1's sword entering player 2's hurtbox. "touch 1 hitbox
            // shield" targets player 2's thrown shield instead. The part may also be "shield",
            // meaning player 1's own thrown shield.
            case "touch" when (words.Length == 3 || words.Length == 4 && words[3] == "shield") && (words[2] == "hitbox" || words[2] == "shield"):
                Touch(int.Parse(words[1]), words[2], words.Length == 4 ? "shield" : "hurtbox", output);
                return;
            case "look" when words.Length == 1:
                Look(output);
                return;
        }
        output.WriteLine($"unknown command: {line}");
    }

    private static void Click(string name, TextWriter output)
    {
        // FindObjectsByType skips inactive objects by default, so only buttons that are active and
        // interactable can be found. With duplicate names, the first one returned is used.
        var button = Object.FindObjectsByType<Button>(FindObjectsSortMode.None).FirstOrDefault(b => b.name == name && b.interactable);
        if (button == null)
            output.WriteLine($"no button {name} on screen");
        else
        {
            // PointerDown is fired on the button's active EventTriggers before onClick, the same
            // order a real press follows. The pressed highlight therefore runs before the click
            // handlers.
            foreach (var trigger in button.GetComponents<EventTrigger>().Where(t => t.isActiveAndEnabled))
                trigger.OnPointerDown(new BaseEventData(EventSystem.current));
            button.onClick.Invoke();
        }
    }

    public static PlayerController Fighter(int player)
    {
        // Returns the first PlayerController whose index matches, or null when that player has no
        // fighter.
        return Object.FindObjectsByType<PlayerController>(FindObjectsSortMode.None).FirstOrDefault(p => p.GetPlayerIndex() == player);
    }

    // The physics engine's part: fighter D's hitbox, or its thrown shield, enters the other
    // fighter's hurtbox or thrown shield; both colliders must be enabled and active, as physics
    // requires.
    private static void Touch(int player, string part, string target, TextWriter output)
    {
        // The player must be 1 or 2, so 3 - player is the opponent: 1 gives 2 and 2 gives 1.
        Collider2D a = Part(player, part), b = Part(3 - player, target);
        if (!Out(a) || !Out(b))
        {
            output.WriteLine(Out(a) ? $"nothing touches: player {3 - player}'s {target} is not out" : $"nothing touches: player {player}'s {part} is not out");
            return;
        }
        // Both objects receive OnTriggerEnter2D, each with the other's collider, as a real trigger
        // overlap would deliver.
        a.gameObject.SendMessage("OnTriggerEnter2D", b);
        b.gameObject.SendMessage("OnTriggerEnter2D", a);
    }

    private static Collider2D Part(int player, string part)
    {
        // "shield" finds the first thrown shield owned by that player. Otherwise the fighter's
        // child is used: "hitbox" gives Hitbox, and any other part name gives Hurtbox.
        Transform found = part == "shield" ? ThrownShields().FirstOrDefault(s => ThrownBy(s) == player)?.transform : Fighter(player)?.transform.Find(part == "hitbox" ? "Hitbox" : "Hurtbox");
        return found?.GetComponent<Collider2D>();
    }

    private static bool Out(Collider2D collider) => collider != null && collider.enabled && collider.gameObject.activeInHierarchy;

    private static ShieldProjectileHitsript[] ThrownShields() => Object.FindObjectsByType<ShieldProjectileHitsript>(FindObjectsSortMode.None);

    /// <summary>
    /// Reads the private _playerID field by reflection. GetField returns null if the field is
    /// renamed, and this call then throws.
    /// </summary>
    private static int ThrownBy(ShieldProjectileHitsript shield) => (int)typeof(ShieldProjectileHitsript).GetField("_playerID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shield);

    /// <summary>
    /// Prints in a fixed order: the scene, non-empty active texts, active sliders, images with a
    /// sprite, both fighters, the camera, the sounds started since the last call, effects and
    /// thrown shields.
    /// </summary>
    public static void Look(TextWriter output)
    {
        output.WriteLine($"scene: {SceneManager.GetActiveScene().name}");
        foreach (var text in Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None).Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)))
            output.WriteLine($"text {text.name}: {text.text} (y {text.transform.position.y:0.##})");
        foreach (var slider in Object.FindObjectsByType<Slider>(FindObjectsSortMode.None).Where(s => s.isActiveAndEnabled))
            output.WriteLine($"slider {slider.name}: {slider.value:0.##}");
        foreach (var image in Object.FindObjectsByType<Image>(FindObjectsSortMode.None).Where(i => i.isActiveAndEnabled && i.sprite != null))
            output.WriteLine($"image {image.name}: {image.sprite.name}");
        for (int player = 1; player <= 2; player++)
        {
            var fighter = Fighter(player);
            if (fighter != null)
                output.WriteLine($"fighter {player}: x {fighter.transform.position.x:0.00} state {fighter.GetComponent<PlayerStateMachine>().CurrentState} animation {fighter.GetComponent<Animator>().CurrentStateName}");
        }
        var camera = Camera.main;
        if (camera != null)
            output.WriteLine($"camera: x {camera.transform.position.x:0.00} y {camera.transform.position.y:0.00} size {camera.orthographicSize:0.00}");
        foreach (var (source, clip, volume) in AudioSource.Started)
            output.WriteLine($"sound {source}: {clip.name} volume {volume:0.##}");
        // Clearing the list makes each Look report only the sounds started since the previous
        // Look.
        AudioSource.Started.Clear();
        // The effects: the VFXManager's pooled hit effects and the fighters' dash trails.
        var pools = VFXManager.Instance;
        // Instantiated copies carry a "(Clone)" suffix, so dash trails are matched by their
        // prefab's name plus that suffix. The effect line strips the suffix. Because && binds
        // tighter than ||, the null check on pools guards only the pool test, and trails match on
        // their own.
        var trails = Object.FindObjectsByType<WhenDashingVFX>(FindObjectsSortMode.None).Select(w => w.vfxPrefab.name + "(Clone)").ToList();
        foreach (var effect in Object.FindObjectsByType<SpriteRenderer>(FindObjectsSortMode.None).Where(r => pools != null && r.transform.parent == pools.transform || trails.Contains(r.name)))
            output.WriteLine($"effect {effect.name.Replace("(Clone)", "")}: x {effect.transform.position.x:0.00} y {effect.transform.position.y:0.00}");
        foreach (var shield in ThrownShields())
            output.WriteLine($"shield {ThrownBy(shield)}: x {shield.transform.position.x:0.00}");
    }
}
