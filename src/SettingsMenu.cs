/*
 * Settings menu that loads saved music, SFX and look sensitivity into its bar controls, and passes
 * later changes to MusicManager or to its own sensitivity multiplier, then notifies
 * OnSettingsChanged subscribers. Init can run from Start, from the Instance getter or from the
 * LookSensitivityMultiplier getter, and the _init flag makes the loading happen once.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour
{
    private static SettingsMenu _instance;
    public delegate void d_changed();
    [SerializeField]
    private float _sensitivityMultiplier = 2;
    private float _lookSensitivityMultiplier = 1;
    private const string SENSITIVITY_PATH = "LookSensitivity_";
    [SerializeField]
    private VolumeBarControl SFXVolume = null;
    [SerializeField]
    private VolumeBarControl MusicVolume = null;
    [SerializeField]
    private VolumeBarControl LookSensitivity = null;
    public d_changed OnSettingsChanged;
    private bool _init;

    /// <summary>
    /// Finds the menu lazily, even if it is inactive, and initializes it, so callers can read
    /// settings before its Start has run.
    /// </summary>
    public static SettingsMenu Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<SettingsMenu>(true);
                _instance.Init();
            }
            return _instance;
        }
    }
    public float LookSensitivityMultiplier
    {
        get
        {
            Init();
            return _lookSensitivityMultiplier;
        }
    }
    private void Start()
    {
        Init();
    }
    private void Init()
    {
        if (_init)
        {
            return;
        }
        _init = true;
        _instance = this;

        {
            //Do once
            float volume = PlayerPrefs.GetFloat("MusicVolume", 1f);
            MusicVolume.SetValue(volume);
            volume = PlayerPrefs.GetFloat("SFXVolume", 1f);
            SFXVolume.SetValue(volume);
            // Sensitivity defaults to 0.5 when nothing is saved.
            volume = PlayerPrefs.GetFloat(SENSITIVITY_PATH, 0.5f);
            LookSensitivity.SetValue(volume);
        }
    }

    public void ToggleSFX(float value)
    {
        MusicManager.Instance.ToggleSFX(value);
        if (OnSettingsChanged != null)
            OnSettingsChanged();
    }
    public void ToggleMusic(float value)
    {
        MusicManager.Instance.ToggleMusic(value);
        if (OnSettingsChanged != null)
            OnSettingsChanged();
    }
    /// <summary>
    /// The stored value is the raw bar value, while the multiplier is value times
    /// _sensitivityMultiplier; for example, 0.5 × 2 = 1.
    /// </summary>
    public void ToggleSensitivity(float value)
    {
        _lookSensitivityMultiplier = value * _sensitivityMultiplier;
        PlayerPrefs.SetFloat(SENSITIVITY_PATH, value);
        if (OnSettingsChanged != null)
            OnSettingsChanged();
    }



}
