using System;
using DaBois.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the game's scenes, loads the main menu, presses Play and runs the play
/// scene for a few seconds, printing what the player sees. Any error logged on the way makes the
/// exit code 1.
/// </summary>
public static class Program
{
    public static int Main()
    {
        int errors = 0;
        Application.logMessageReceived += (message, stackTrace, type) =>
        {
            if (type != LogType.Log)
            {
                errors++;
            }
        };

        Scenes.Register();
        SceneManager.LoadScene(EasySettingsProvider<MainSettings>.Instance.MainMenuScene);
        Host.Step();
        Console.WriteLine("Main menu: " + Label("SelectedLevelText") + ", power " + Label("LevelPowerText"));

        UnityEngine.Object.FindObjectOfType<MainMenu>().Play();
        Host.Run(3);
        Console.WriteLine("Play scene: " + Label("LevelText"));
        foreach (Transform line in TaskList.Instance.Container)
        {
            Console.WriteLine("  Task: " + line.GetComponent<TMP_Text>().text);
        }
        Console.WriteLine("Impostors: " + UnityEngine.Object.FindObjectsOfType<ImpostorAI>().Length);

        Application.Quit();
        return errors == 0 ? 0 : 1;
    }

    static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<TMP_Text>().text;
    }
}
