// The start's part of Unity's player: turns typed lines into frames, device input, pointer clicks
// and the physics engine's trigger messages, and prints what the screen shows.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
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
                InputSystem.PressKey(((Gamepad)InputSystem.GetDevice(1)).buttonEast);
                return;
            case "click" when words.Length == 2:
                Click(words[1], output);
                return;
            case "touch" when words.Length == 3 && (words[2] == "hitbox" || words[2] == "shield"):
                Touch(int.Parse(words[1]), words[2], output);
                return;
            case "look" when words.Length == 1:
                Look(output);
                return;
        }
        output.WriteLine($"unknown command: {line}");
    }

    private static void Click(string name, TextWriter output)
    {
        var button = Object.FindObjectsByType<Button>(FindObjectsSortMode.None).FirstOrDefault(b => b.name == name && b.interactable);
        if (button == null)
            output.WriteLine($"no button {name} on screen");
        else
            button.onClick.Invoke();
    }

    public static PlayerController Fighter(int player)
    {
        return Object.FindObjectsByType<PlayerController>(FindObjectsSortMode.None).FirstOrDefault(p => p.GetPlayerIndex() == player);
    }

    // The physics engine's part: fighter D's hitbox, or its thrown shield, enters the other
    // fighter's hurtbox; both colliders must be enabled and active, as physics requires.
    private static void Touch(int player, string part, TextWriter output)
    {
        PlayerController attacker = Fighter(player), defender = Fighter(3 - player);
        Transform from = part == "hitbox"
            ? attacker?.transform.Find("Hitbox")
            : Object.FindObjectsByType<ShieldProjectileHitsript>(FindObjectsSortMode.None).FirstOrDefault(s => ThrownBy(s) == player)?.transform;
        Transform to = defender?.transform.Find("Hurtbox");
        Collider2D a = from?.GetComponent<Collider2D>(), b = to?.GetComponent<Collider2D>();
        if (a == null || b == null || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
        {
            output.WriteLine($"nothing touches: player {player}'s {part} is not out");
            return;
        }
        a.gameObject.SendMessage("OnTriggerEnter2D", b);
        b.gameObject.SendMessage("OnTriggerEnter2D", a);
    }

    private static int ThrownBy(ShieldProjectileHitsript shield) => (int)typeof(ShieldProjectileHitsript).GetField("_playerID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shield);

    public static void Look(TextWriter output)
    {
        output.WriteLine($"scene: {SceneManager.GetActiveScene().name}");
        foreach (var text in Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None).Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)))
            output.WriteLine($"text {text.name}: {text.text}");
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
    }
}
