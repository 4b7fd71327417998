// Drives the start as a player would: boots it, types its commands and reads what `look` prints.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Play
{
    // A fresh game at the main menu with two players joined; sound settings go to a file of its own.
    public static void Boot()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), $"prefs-{Guid.NewGuid():N}.txt");
        Scenes.Boot();
    }

    // Character and stage select's picks, then the battle loaded, as the VS screen would.
    public static void Battle(int p1, int p2, int stage = 0)
    {
        Boot();
        PlayerConfigurationManager.Instance.SetCharacterIDs(p1, p2);
        PlayerConfigurationManager.Instance.SetSelectedStageIndex(stage);
        SceneManager.LoadScene(Scenes.Battle);
    }

    public static string Do(params string[] lines)
    {
        var output = new StringWriter();
        foreach (var line in lines)
            Host.Run(line, output);
        return output.ToString();
    }

    public static string Look() => Do("look");

    // Presses and releases an action on a device, a frame each.
    public static void Tap(int device, string action) => Do($"press {device} {action}", "wait 1", $"release {device} {action}", "wait 1");
}
