/*
 * Destroys a given object or GameObject; Unity defers the destruction to the end of the frame.
 */
using UnityEngine;

public class ObjectDestroyer : MonoBehaviour
{
    public void DestroyTarget(Object obj)
    {
        Destroy(obj);
    }

    public void DestroyTarget(GameObject obj)
    {
        Destroy(obj);
    }
}
