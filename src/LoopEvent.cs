/*
 * Feeds a UnityEvent every frame with an eased value from a phase that loops from 0 to 1, between
 * Run and Stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LoopEvent : MonoBehaviour
{
    [System.Serializable]
    public class floatEvent : UnityEvent<float> { }

    [SerializeField]
    private float _speed = 1.0f;
    [SerializeField]
    private AnimationCurve _easing;
    [SerializeField]
    private floatEvent _event;

    private float _time;

    public void Run()
    {
        StartCoroutine(runRoutine());
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    private IEnumerator runRoutine()
    {
        while(true)
        {
            // With speed 0.5 a cycle takes two seconds; the phase is kept across Stop, so Run
            // resumes from it.
            _time = Mathf.Repeat(_time + Time.deltaTime * _speed, 1.0f);
            _event.Invoke(_easing.Evaluate(_time));
            yield return null;
        }
    }
}
