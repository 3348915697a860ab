/*
 * Destroys its own GameObject a set number of seconds after Start runs.
 */
using UnityEngine;

public class LifespanObject : MonoBehaviour
{
    [SerializeField]
    float _lifeSpan = 5;

    private void Start()
    {
        Invoke("DestroyObject", _lifeSpan);
    }

    void DestroyObject()
    {
        Destroy(gameObject);
    }
}
