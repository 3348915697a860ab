using DaBois.Settings;
using UnityEngine;

/// <summary>
/// Holds the clips played when a task opens, closes or completes; RuntimeInit makes this asset the
/// shared instance.
/// </summary>
[EasySettings("Among/SoundSettings", "SoundSettings", "Sound Settings", "Sound, Settings")]
public class SoundSettings : EasySettingsProvider<SoundSettings>
{
    [Header("Tasks")]
    [SerializeField]
    private AudioClip _openTask;
    [SerializeField]
    private AudioClip _closeTask;
    [SerializeField]
    private AudioClip _completeTask;

    public AudioClip OpenTask
    {
        get { return _openTask; }
    }

    public AudioClip CloseTask
    {
        get { return _closeTask; }
    }

    public AudioClip CompleteTask
    {
        get { return _completeTask; }
    }

    public override void RuntimeInit()
    {
        _instance = this;
    }
}
