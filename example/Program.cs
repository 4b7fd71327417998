// The start: boots the game at the main menu with two players joined, then plays the typed lines.
using System;

public static class Program
{
    public static void Main()
    {
        Scenes.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
            Host.Run(line, Console.Out);
    }
}
