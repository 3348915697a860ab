/*
 * Spawns a random prefab at a random local spawn point plus a random offset within _maxOffset,
 * parented to this object, and draws the points as gizmos when selected.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {
    [SerializeField]
    private GameObject[] _spawneables = null;
    [SerializeField]
    private Vector3[] _spawnPoints = null;
    [SerializeField]
    private float _maxOffset = 1f;

    public void Spawn() {
        GameObject spawned = _spawneables[UnityEngine.Random.Range(0, _spawneables.Length)];
        Vector3 point = _spawnPoints[UnityEngine.Random.Range(0, _spawnPoints.Length)]
            + UnityEngine.Random.insideUnitSphere * _maxOffset;

        // Points are local to this transform, so they move and rotate with it; the prefab keeps
        // its own rotation.
        Instantiate(spawned, transform.TransformPoint(point), spawned.transform.rotation, transform).SetActive(true);
    }
    private void OnDrawGizmosSelected() {
        if (_spawnPoints == null) {
            return;
        }
        Gizmos.color = Color.green;
        for (int i = 0; i < _spawnPoints.Length; i++) {
            Gizmos.DrawCube(transform.TransformPoint(_spawnPoints[i]), Vector3.one * .5F);
        }
    }
}
