using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A task control clicked through the task camera: its collider's object is registered with
/// TasksManager, and each click call raises its event.
/// </summary>
public class TaskClickable : MonoBehaviour, ITaskClickable
{
    [SerializeField]
    UnityEvent _onClickDown;
    [SerializeField]
    UnityEvent _onClickUp;
    [SerializeField]
    UnityEvent _onClickDrag;

    private void Start()
    {
        TasksManager.Instance.AddClickable(this, gameObject);
    }

    private void OnDestroy()
    {
        TasksManager.Instance.RemoveClickable(gameObject);
    }

    public void OnClickDown()
    {
        _onClickDown.Invoke();
    }

    public void OnClickUp()
    {
        _onClickUp.Invoke();
    }

    public void OnClickDrag()
    {
        _onClickDrag.Invoke();
    }
}
