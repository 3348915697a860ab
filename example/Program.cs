using System;

/// <summary>
/// The start: does the engine's part for the game's scripts.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Console.WriteLine("Main menu scene: " + DaBois.Settings.EasySettingsProvider<MainSettings>.Instance.MainMenuScene);
        return 0;
    }
}
