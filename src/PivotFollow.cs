/*
 * After each frame's updates, turns toward the target and stretches the local z scale to the
 * distance times the multiplier; for example, 3 units × 2 gives 6.
 */
using UnityEngine;

public class PivotFollow : MonoBehaviour {
    [SerializeField]
    private Transform _target = default;
    [SerializeField]
    private float _scaleMultiplier = 1;

    private void LateUpdate() {
        Vector3 dir = _target.position - transform.position;
        transform.LookAt(_target, Vector3.up);
        Vector3 scale = transform.localScale;
        scale.z = dir.magnitude* _scaleMultiplier;
        transform.localScale = scale;
    }
}
