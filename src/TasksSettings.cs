using DaBois.Settings;
using DaBois.Utilities;
using UnityEngine;

/// <summary>
/// Holds the task outline material, the task camera's masks and how often tasks lock for a
/// challenge; RuntimeInit makes this asset the shared instance.
/// </summary>
[EasySettings("Among/TasksSettings", "TasksSettings", "Tasks Settings", "Tasks, Settings")]
public class TasksSettings : EasySettingsProvider<TasksSettings>
{
    [Header("Visuals")]
    [SerializeField]
    private Material _outlineMaterial;

    [Space]
    [Header("Task Camera")]
    [SerializeField]
    private LayerMask _visiblePlayerCameraMask;
    [SerializeField]
    private LayerMask _invisiblePlayerCameraMask;

    [Space]
    [Header("Challenge")]
    [SerializeField]
    private AdvanceRange _challengeTaskRate;

    public Material OutlineMaterial
    {
        get { return _outlineMaterial; }
    }

    public LayerMask VisiblePlayerCameraMask
    {
        get { return _visiblePlayerCameraMask; }
    }

    public LayerMask InvisiblePlayerCameraMask
    {
        get { return _invisiblePlayerCameraMask; }
    }

    /// <summary>
    /// Seconds between challenge task locks.
    /// </summary>
    public AdvanceRange ChallengeTaskRate
    {
        get { return _challengeTaskRate; }
    }

    public override void RuntimeInit()
    {
        _instance = this;
    }
}
