/*
 * Grows a pivot's scale from its starting value along a direction by an amount clamped to 0–1, and
 * reports that amount through an event.
 */
using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
    [SerializeField]
    private Vector3 _direction = Vector3.up;
    [SerializeField]
    private float _maxValue = 1.0f;
    [SerializeField]
    private Transform _pivot;
    [SerializeField]
    private CustomUnityEvents.floatEvent _onScale;

    private float _value;
    private Vector3 _baseScale;

    private void Awake()
    {
        if (_pivot)
            _baseScale = _pivot.localScale;
    }

    public void Scale(float value)
    {
        _value = Mathf.Clamp(value, 0.0f, 1.0f);
        if (_pivot)
            _pivot.transform.localScale = _baseScale + _direction * _value;
        _onScale.Invoke(_value);
    }

    public void AddScale(float value)
    {
        // Treats value as a rate per second, so it suits per-frame calls.
        Scale(_value + value * Time.deltaTime);
    }
}
