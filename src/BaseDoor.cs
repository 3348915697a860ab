using System.Collections;
using UnityEngine;

/// <summary>
/// A door that moves its pivot open or closed; Open runs the subclass's OpeningRoutine once a
/// frame until it reports the move done.
/// </summary>
public abstract class BaseDoor : MonoBehaviour
{
    [SerializeField]
    protected Transform _pivot;
    [SerializeField]
    protected float _openSpeed = 1;

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Stops a move still running, so the last call decides where the door goes.
    /// </summary>
    public void Open(bool open)
    {
        StopAllCoroutines();
        StartCoroutine(OpenRoutine(open));
    }

    IEnumerator OpenRoutine(bool open)
    {
        while (!OpeningRoutine(open))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Moves the pivot one frame toward the open or closed pose; true once it is there.
    /// </summary>
    protected abstract bool OpeningRoutine(bool open);

    protected virtual void OnDrawGizmosSelected()
    {
    }
}
