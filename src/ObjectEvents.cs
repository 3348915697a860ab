/*
 * Switches a given GameObject's active state on or off.
 */
using UnityEngine;

public class ObjectEvents : MonoBehaviour
{

    public void EnableObject(GameObject obj)
    {
        obj.SetActive(true);
    }

    public void DisableObject(GameObject obj)
    {
        obj.SetActive(false);
    }
}
