/*
 * Drives a float event over time: a coroutine advances a 0-to-1 progress value each frame and
 * invokes the event with the curve's value at that point, times the multiplier.
 */
using System.Collections;
using UnityEngine;

public class LifetimeEvent : MonoBehaviour
{
    [SerializeField]
    AnimationCurve _lifetimeCurve;
    [SerializeField]
    CustomUnityEvents.floatEvent _event;
    [SerializeField]
    float _speed = 1;
    [SerializeField]
    float _valueMultiplier = 1;

    float _value;

    bool _running;

    public void Restart()
    {
        Stop();
        _value = 0;
        Run();
    }

    public void Run()
    {
        if (_running) return;

        _running = true;
        StartCoroutine(RunningRoutine());
    }

    public void Stop()
    {
        _running = false;
        StopAllCoroutines();
    }

    IEnumerator RunningRoutine()
    {
        while(_value < 1)
        {
            // At speed 2 the value reaches 1 after about half a second; the clamp makes the final
            // evaluation exactly 1.
            _value += Time.deltaTime * _speed;
            _value = Mathf.Clamp(_value, 0, 1);
            _event.Invoke(_lifetimeCurve.Evaluate(_value) * _valueMultiplier);
            yield return null;
        }
    }
}
