/*
 * Slides a door's pivot between two local positions, moving it toward the open or closed target on
 * each call and reporting arrival. The pivot and speed come from BaseDoor fields.
 */
using UnityEngine;

[SelectionBase]
public class SlidingDoor : BaseDoor
{
    [SerializeField]
    Vector3 _closedPosition = Vector3.zero;
    [SerializeField]
    Vector3 _openPosition = Vector3.up;

    protected override void Start()
    {
        _pivot.localPosition = _closedPosition;
    }

    protected override bool OpeningRoutine(bool open)
    {
        Vector3 target = open ? _openPosition : _closedPosition;

        _pivot.localPosition = Vector3.MoveTowards(_pivot.localPosition, target, _openSpeed * Time.deltaTime);

        // A squared threshold of 0.01 means snapping once within 0.1 units, then returning true to
        // report the move finished.
        if ((_pivot.localPosition - target).sqrMagnitude < 0.01f)
        {
            _pivot.localPosition = target;
            return true;
        }

        return false;
    }

    protected override void OnDrawGizmosSelected()
    {
        if (!_pivot || !_pivot.parent) return;

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(_pivot.parent.TransformPoint(_closedPosition), 1);
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(_pivot.parent.transform.TransformPoint(_openPosition), 1);
    }
}
