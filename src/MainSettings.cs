/*
 * A settings asset that exposes the main menu and play scene names and the palette of player
 * colours, read-only through properties; RuntimeInit makes this asset the singleton instance.
 */
using DaBois.Settings;
using UnityEngine;

[EasySettings("Among/MainSettings", "MainSettings", "Main Settings", "Main, Settings")]
public class MainSettings : EasySettingsProvider<MainSettings>
{
    [Header("Scenes")]
    [SerializeField]
    private string _mainMenuScene;
    [SerializeField]
    private string _playScene;

    [Space]
    [Header("Customization")]
    [SerializeField]
    private Color[] _playerColors;

    public Color[] PlayerColors
    {
        get { return _playerColors; }
    }

    public string MainMenuScene
    {
        get { return _mainMenuScene; }
    }
    public string PlayScene
    {
        get { return _playScene; }
    }

    public override void RuntimeInit()
    {
        _instance = this;
    }
}
