/*
 * Instantiates the assigned object at this transform's or another transform's position and
 * rotation, then activates the copy so the source can stay inactive.
 */
using UnityEngine;

public class ObjectSpawn : MonoBehaviour {
    [SerializeField]
    private GameObject _spawnable;

    public void Spawn() {
        Spawn(transform);
    }
    public void Spawn(GameObject position) {
        Spawn(position.transform);
    }
    public void Spawn(Transform position) {
        Instantiate(_spawnable, position.position, position.rotation).SetActive(true);
    }
}
