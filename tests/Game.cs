using System;
using System.Collections.Generic;
using DaBois.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one shared world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scenes for a test, from fresh saves and unpaused time, and reads what the
/// player would see.
/// </summary>
static class Game
{
    public static readonly List<string> Log = new List<string>();

    static Game()
    {
        Scenes.Register();
        Application.logMessageReceived += (message, stackTrace, type) => Log.Add(message);
    }

    public static MainSettings Main => EasySettingsProvider<MainSettings>.Instance;
    public static LevelsSettings Levels => EasySettingsProvider<LevelsSettings>.Instance;
    public static ShopSettings Shop => EasySettingsProvider<ShopSettings>.Instance;

    /// <summary>
    /// The main menu after its first frame, with nothing saved but the level.
    /// </summary>
    public static MainMenu MainMenu(int savedLevel = 1)
    {
        PlayerPrefs.DeleteAll();
        Levels.SavePlayerLevel(savedLevel);
        Time.timeScale = 1;
        Log.Clear();
        Load(Main.MainMenuScene);
        return UnityEngine.Object.FindObjectOfType<MainMenu>();
    }

    /// <summary>
    /// The play scene after its first frame, reached through the main menu's Play.
    /// </summary>
    public static void Play(int savedLevel = 1)
    {
        MainMenu(savedLevel).Play();
        Host.Step();
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    /// <summary>
    /// A scene of the test's own objects, after its first frame.
    /// </summary>
    public static void Scene(Action build)
    {
        Time.timeScale = 1;
        Host.AddScene("Test", build);
        Load("Test");
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static string Text(string name)
    {
        return Find<TMP_Text>(name).text;
    }

    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");
}
