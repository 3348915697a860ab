using UnityEngine.Events;

/// <summary>
/// UnityEvent types with arguments, serializable so the Inspector can wire them.
/// </summary>
public static class CustomUnityEvents
{
    [System.Serializable]
    public class floatEvent : UnityEvent<float> { }
}
