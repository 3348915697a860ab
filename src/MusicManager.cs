using UnityEngine;

/// <summary>
/// Singleton that sets the music and sound effect volumes and saves them under the keys
/// SettingsMenu loads.
/// </summary>
public class MusicManager : MonoBehaviour
{
    [SerializeField]
    AudioSource _music;
    [SerializeField]
    AudioSource _sfx;

    static MusicManager _instance;
    public static MusicManager Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    public void ToggleMusic(float value)
    {
        _music.volume = value;
        PlayerPrefs.SetFloat("MusicVolume", value);
        PlayerPrefs.Save();
    }

    public void ToggleSFX(float value)
    {
        _sfx.volume = value;
        PlayerPrefs.SetFloat("SFXVolume", value);
        PlayerPrefs.Save();
    }
}
