using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A settings bar: SetValue fills the bar to the value and raises the value event.
/// </summary>
public class VolumeBarControl : MonoBehaviour
{
    [SerializeField]
    Image _bar;
    [SerializeField]
    CustomUnityEvents.floatEvent _onValueChanged;

    public void SetValue(float value)
    {
        _bar.fillAmount = value;
        _onValueChanged.Invoke(value);
    }
}
