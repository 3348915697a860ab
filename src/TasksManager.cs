/*
 * Coordinates the task interface. OpenTask checks a BaseTask's status, the lock state and its
 * parent tasks, disables player input, and after a delay places a dedicated camera at the task's
 * camera point. While a task is open, each frame's mouse input is raycast through that camera. The
 * nearest clickable registered under the hit GameObject receives down, drag and up callbacks.
 * CloseTask restores input, hides the camera and restores the outline of unfinished tasks.
 */
using System.Collections;
using System.Collections.Generic;
using DaBois.Settings;
using Opsive.UltimateCharacterController.Character;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TasksManager : MonoBehaviour
{
    [SerializeField]
    float _cameraOpenDelay = 0.5f;
    [SerializeField]
    UnityEngine.LayerMask _taskControlsLayer = 1;
    [SerializeField]
    Text _titleText;
    [SerializeField]
    Camera _taskCamera;
    [SerializeField]
    AudioSource _tasksAudio;

    [SerializeField]
    UnityEvent _onTaskOpened;
    [SerializeField]
    UnityEvent _onTaskClosed;
    [SerializeField]
    UnityEvent _onTasksLocked;
    [SerializeField]
    UnityEvent _onTasksUnlocked;

    public UnityAction OnTaskOpen, OnTaskClose;

    /// <summary>
    /// Set in Awake, so the last TasksManager to wake becomes Instance.
    /// </summary>
    static TasksManager _instance;
    public static TasksManager Instance { get { return _instance; } }

    RaycastHit[] _rayHits = new RaycastHit[5];
    Dictionary<GameObject, ITaskClickable> _clickables = new Dictionary<GameObject, ITaskClickable>();
    BaseTask _currentTask;
    bool _mouseDown;
    Vector2 _mousePos;
    /// <summary>
    /// The clickable pressed on mouse down; it keeps receiving drag and up callbacks until release,
    /// even if the cursor leaves it.
    /// </summary>
    ITaskClickable _draggableClickable;
    UltimateCharacterLocomotion _player;
    bool _tasksLocked;

    public Camera TaskCamera => _taskCamera;
    public bool TasksLocked => _tasksLocked;

    public UnityEvent OnTasksLocked => _onTasksLocked;
    public UnityEvent OnTasksUnlocked => _onTasksUnlocked;

    EndGame _endGame;

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        if (_titleText)
        {
            _titleText.enabled = false;
        }

        // Needs a GameObject tagged Player carrying UltimateCharacterLocomotion; this reference is
        // used when opening and closing tasks.
        _player = GameObject.FindGameObjectWithTag("Player").GetComponent<UltimateCharacterLocomotion>();
        _endGame = FindObjectOfType<EndGame>();
    }

    public void AddClickable(ITaskClickable clickable, GameObject obj)
    {
        // Dictionary.Add throws on a GameObject already present, so an object must be removed
        // before being added again.
        _clickables.Add(obj, clickable);
    }

    public void RemoveClickable(GameObject obj)
    {
        _clickables.Remove(obj);
    }

    public void LockTasks(bool locktasks)
    {
        // The matching event fires on every call, even when the lock state does not change.
        _tasksLocked = locktasks;
        if (_tasksLocked)
            OnTasksLocked.Invoke();
        else
            OnTasksUnlocked.Invoke();
    }

    void Update()
    {
        TaskControlsRoutine();
    }

    void TaskControlsRoutine()
    {
        // Escape closes the open task as not completed.
        if (Input.GetKeyDown(KeyCode.Escape) && _currentTask)
        {
            CloseTask(false);
        }

        // Only one of down, up or held is handled per frame, in that order, so a press frame is
        // never also treated as a drag.
        if (Input.GetMouseButtonDown(0))
        {
            if (_currentTask && GetClickable(out ITaskClickable clickable))
            {
                _mouseDown = true;
                _draggableClickable = clickable;
                clickable.OnClickDown();
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (_currentTask && _mouseDown)
            {
                _mouseDown = false;
                _draggableClickable.OnClickUp();
                _draggableClickable = null;
            }
        }
        else if(Input.GetMouseButton(0))
        {
            // Drag fires only when the cursor moved since last frame (squared distance above 0.1,
            // about 0.32 pixels) and the press began on a clickable.
            if ((_mousePos - (Vector2)Input.mousePosition).sqrMagnitude > 0.1f 
                && _currentTask && _mouseDown)
            {
                _draggableClickable.OnClickDrag();
            }
        }

        // Stored every frame so the next frame's drag test compares against it.
        _mousePos = Input.mousePosition;
    }

    bool GetClickable(out ITaskClickable clickable)
    {
        // Only the first five hits within 10 units are checked; RaycastNonAlloc does not sort its
        // results, so they are sorted by distance and the nearest clickable wins.
        int hits = Physics.RaycastNonAlloc(_taskCamera.ScreenPointToRay(Input.mousePosition), _rayHits, 10, _taskControlsLayer, QueryTriggerInteraction.Ignore);
        System.Array.Sort(_rayHits, 0, hits, Comparer<RaycastHit>.Create((a, b) => a.distance.CompareTo(b.distance)));
        
        for (int i = 0; i < hits; i++)
        {
            if (_clickables.TryGetValue(_rayHits[i].collider.gameObject, out ITaskClickable newClickable))
            {
                clickable = newClickable;
                return true;
            }
        }

        clickable = null;
        return false;
    }

    public void OpenTask(BaseTask task)
    {
        // Completed tasks and tasks waiting on a subtask cannot be opened.
        if(task.CompletionStatus == BaseTask.completionStatus.Complete || task.CompletionStatus == BaseTask.completionStatus.WaitSubtask)
        {
            Debug.Log("Cannot open " + task + ", status: " + task.CompletionStatus.ToString(), task);
            return;
        }

        // Locking only blocks tasks whose CanBeLocked is set.
        if (_tasksLocked && task.CanBeLocked)
        {
            Debug.Log("Cannot open, tasks locked");
            return;
        }

        bool canOpen = true;
        
        // A task with parents opens only if at least one parent is in WaitSubtask; with one Idle
        // parent and one WaitSubtask parent, canOpen becomes true.
        if(task.ParentTasks.Count > 0)
        {
            canOpen = false;
            for (int i = 0; i < task.ParentTasks.Count; i++)
            {
                if (task.ParentTasks[i].CompletionStatus == BaseTask.completionStatus.WaitSubtask)
                {
                    canOpen = true;
                    break;
                }
            }
        }

        if (!canOpen) return;

        // Closes any task already open first, which also stops a pending camera coroutine from an
        // earlier open.
        CloseTask(false);

        _currentTask = task;
        _currentTask.Open();

        _tasksAudio.clip = EasySettingsProvider<SoundSettings>.Instance.OpenTask;
        _tasksAudio.Play();

        // Sets the character state named DeathStart while a task is open; CloseTask clears it.
        _player.SetState("DeathStart", true);

        StartCoroutine(OpenCameraRoutine(task));

        InputManager.Instance?.EnableInput(false);

        _currentTask.Outline(false);

        _endGame?.ShowCursor(true);
    }

    /// <summary>
    /// Waits _cameraOpenDelay seconds of frame time before raising the open events, showing the
    /// title and placing the camera; with a delay of 0 or less this all runs inside the
    /// StartCoroutine call.
    /// </summary>
    IEnumerator OpenCameraRoutine(BaseTask task)
    {
        float timer = _cameraOpenDelay;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        OnTaskOpen?.Invoke();

        _onTaskOpened.Invoke();

        if (_titleText)
        {
            _titleText.enabled = true;
            // _currentTask is still the task passed in, because CloseTask stops this coroutine
            // before clearing it.
            _titleText.text = _currentTask.Name;
        }

        // The TasksSettings mask chosen here decides whether the player is rendered by the task
        // camera.
        _taskCamera.cullingMask = task.PlayerVisible ? EasySettingsProvider<TasksSettings>.Instance.VisiblePlayerCameraMask : EasySettingsProvider<TasksSettings>.Instance.InvisiblePlayerCameraMask;

        _taskCamera.gameObject.SetActive(true);
        _taskCamera.transform.SetPositionAndRotation(_currentTask.CameraPoint.position, _currentTask.CameraPoint.rotation);
    }

    /// <summary>
    /// Works with or without an open task: input, coroutines, camera, title and closed event are
    /// handled either way, and task-specific steps run only when one is open.
    /// </summary>
    public void CloseTask(bool completed)
    {
        InputManager.Instance?.EnableInput(true);
        // Stops any pending OpenCameraRoutine so it cannot show the camera after the task has
        // closed.
        StopAllCoroutines();

        if (_currentTask)
        {
            _player.SetState("DeathStart", false);

            _currentTask.Close();

            OnTaskClose?.Invoke();

            _tasksAudio.clip = completed ? EasySettingsProvider<SoundSettings>.Instance.CompleteTask : EasySettingsProvider<SoundSettings>.Instance.CloseTask;
            _tasksAudio.Play();

            // Unfinished tasks get their outline back; completed ones stay without it.
            if (_currentTask.CompletionStatus != BaseTask.completionStatus.Complete)
                _currentTask.Outline(true);

            _currentTask = null;
        }

        _taskCamera.gameObject.SetActive(false);
        _taskCamera.transform.position = Vector3.down * 1000;

        if (_titleText)
        {
            _titleText.enabled = false;
        }

        // Fires on every call, including the CloseTask at the start of OpenTask.
        _onTaskClosed.Invoke();

        _endGame?.ShowCursor(false);
    }
}
