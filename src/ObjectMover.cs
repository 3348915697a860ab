/*
 * Moves a transform between a start point and an end point at a fixed speed in a coroutine, firing
 * an event on arrival at either point. _running blocks a new move while one is in progress.
 * Passing reset stops the current move and snaps to the opposite point first. Gizmos draw both
 * points and the path in the editor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ObjectMover : MonoBehaviour {
    [SerializeField]
    private Transform _movable = default;
    [SerializeField]
    private Transform _start = default;
    [SerializeField]
    private Transform _end = default;
    [SerializeField]
    private float _speed = 1f;
    [SerializeField]
    private UnityEvent _onReachEnd = default;
    [SerializeField]
    private UnityEvent _onReachStart = default;
    private bool _reverse;
    private bool _running;

    public void MoveToEnd() {
        MoveToEnd(false);
    }
    public void MoveToStart() {
        MoveToStart(false);
    }
    /// <summary>
    /// Without reset, a call made while moving is ignored, even if the current move is heading to
    /// the start.
    /// </summary>
    public void MoveToEnd(bool reset) {
        if (reset) {
            Stop();
            ResetToStart();
        }
        if (_running) {
            return;
        }
        _reverse = false;
        _running = true;
        StartCoroutine(MoveRoutine());
    }
    public void MoveToStart(bool reset) {
        if (reset) {
            Stop();
            ResetToEnd();
        }
        if (_running) {
            return;
        }
        _reverse = true;
        _running = true;
        StartCoroutine(MoveRoutine());
    }
    public void ResetToStart() {
        _movable.position = _start.position;
        _running = false;
    }
    public void ResetToEnd() {
        _movable.position = _end.position;
        _running = false;
    }
    public void Stop() {
        _running = false;
        StopAllCoroutines();
    }
    /// <summary>
    /// The target is fixed when the routine starts, and the object snaps exactly onto it once
    /// within 0.01 units (squared distance 0.0001).
    /// </summary>
    private IEnumerator MoveRoutine() {
        Transform target = _reverse ? _start : _end;
        while (true) {
            if ((_movable.position - target.position).sqrMagnitude < 0.0001f) {
                _movable.position = target.position;
                break;
            }
            _movable.position = Vector3.MoveTowards(_movable.position, target.position, _speed * Time.deltaTime);
            yield return null;
        }
        // _running is cleared before the events are invoked, so a handler can start the next move.
        _running = false;
        if (_reverse) {
            _onReachStart.Invoke();
        } else {
            _onReachEnd.Invoke();
        }
    }

    private void OnDrawGizmos() {
        if (_start) {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(_start.position, Vector3.one * 0.1f);
        }
        if (_end) {
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(_end.position, Vector3.one * 0.1f);
        }
        if (_start && _end) {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(_start.position, _end.position);
        }
    }
}
