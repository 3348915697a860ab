/*
 * A scene object the player opens as a task, whose progress leads to completion, failure or reset,
 * with an inspector event fired at each step. Interact asks TasksManager to open it, and Open and
 * Close switch the cursor and a per-frame routine that calls OpenedRoutine while open. SetProgress
 * at 1 or more completes the task and asks the manager to close it, while 0 or less resets it. A
 * task can chain a subtask, which Start registers as its child. Outline swaps renderer material
 * arrays to highlight the task.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Input;

[SelectionBase]
public class BaseTask : MonoBehaviour, IInteractableTarget
{
    [SerializeField] bool _canBeLocked = true;
    public bool CanBeLocked => _canBeLocked;
    [SerializeField] 
    string _name;
    public Transform CameraPoint
    {
        get
        {
            return _cameraPoint;
        }
    }
    public string Name
    {
        get
        {
            return _name;
        }
    }
    public completionStatus CompletionStatus
    {
        get
        {
            return _completionStatus;
        }
    }
    public UnityEvent OnComplete
    {
        get
        {
            return _onComplete;
        }
    }

    public List<BaseTask> ParentTasks => _parentTasks;

    public enum completionStatus
    {
        Idle,
        WaitSubtask,
        Complete
    }

    [SerializeField] Transform _cameraPoint;
    protected float _progress;

    [SerializeField] UnityEvent _onReady;
    [SerializeField] UnityEvent _onOpen;
    [SerializeField] UnityEvent _onClose;
    [SerializeField] UnityEvent _onComplete;
    [SerializeField] UnityEvent _onFailed;
    [SerializeField] UnityEvent _onReset;

    [Space, SerializeField] BaseTask _subTask;

    private List<BaseTask> _parentTasks = new List<BaseTask>();

    [Space, Header("Visuals")] 
    [SerializeField] int _outlineMaterialId;
    [SerializeField] Renderer[] _outlinableObjects;
    /// <summary>
    /// Built in Awake with one entry per renderer in _outlinableObjects; Outline walks it.
    /// </summary>
    MaterialData[] _materialsData;

    [Space, Header("Settings"), SerializeField]
    bool _playerVisible;
    public bool PlayerVisible => _playerVisible;

    protected bool _open;
    Collider _collider;
    protected completionStatus _completionStatus;
    UnityInput _playerInput;

    void Awake()
    {
        _collider = GetComponent<Collider>();
        _playerInput = FindObjectOfType<UnityInput>();

        // Every renderer uses the same _outlineMaterialId as the slot to replace.
        _materialsData = new MaterialData[_outlinableObjects.Length];

        for (int i = 0; i < _materialsData.Length; i++)
        {
            _materialsData[i] = new MaterialData(_outlinableObjects[i], _outlineMaterialId);
        }
    }

    void Start()
    {
        if (_subTask)
        {
            // The subtask's Complete relies on this parent list to find a waiting parent.
            _subTask.SetParentTask(this);
        }

        _onReady.Invoke();
    }

    void OnValidate()
    {
    }

    [System.Serializable]
    public class MaterialData
    {
        private Renderer _renderer;
        private Material[] _materials;
        private int _outlineIndex;
        private Material[] _outlined;

        public MaterialData(Renderer renderer, int outlineIndex)
        {
            _renderer = renderer;
            _outlineIndex = outlineIndex;
            // The outlined array reuses the original materials except at the outline slot, so
            // toggling is only an array swap.
            _materials = _renderer.sharedMaterials;
            _outlined = new Material[_materials.Length];
            for (int i = 0; i < _outlined.Length; i++)
            {
                // If the index is past the last material, no slot is replaced and outlining shows
                // no change.
                if (_outlineIndex == i)
                {
                    // Each renderer gets its own copy of the settings' outline material, carrying
                    // that slot's main texture.
                    _outlined[i] = Instantiate(DaBois.Settings.EasySettingsProvider<TasksSettings>.Instance.OutlineMaterial);
                    _outlined[i].mainTexture = _materials[i].mainTexture;
                }
                else
                {
                    _outlined[i] = _materials[i];
                }
            }
        }

        public void Outline(bool outline)
        {
            _renderer.sharedMaterials = outline ? _outlined : _materials;
        }
    }

    public void Outline(bool outline)
    {
        foreach (var material in _materialsData)
        {
            material.Outline(outline);
        }
    }

    public virtual void SetProgress(float progress)
    {
        _progress = progress;

        // SetProgress(1) completes the task and then closes it as completed. SetProgress(0.5) only
        // stores the value. SetProgress(0) resets the task and outlines it again.
        if (_progress >= 1f)
        {
            Complete();
            CommandOpen(false, true);
            return;
        }

        if (_progress <= 0)
        {
            ResetStatus();
        }
    }

    public virtual void ResetProgress()
    {
        // Unlike ResetStatus, this neither fires _onReset nor turns the outline back on.
        _onReady.Invoke();
        _progress = 0;
        _completionStatus = completionStatus.Idle;
    }

    public void SetParentTask(BaseTask task)
    {
        // A repeated call from the same parent is ignored, so each parent is listed once.
        if (!_parentTasks.Contains(task))
        {
            _parentTasks.Add(task);
        }
    }

    public void SetCompleteOrFail(bool completed)
    {
        if(completed)
        {
            Complete();
        }
        else
        {
            Fail();
        }
    }

    protected void CommandOpen(bool open, bool completed)
    {
        if (open)
        {
            // The completed flag is passed to the manager only on close.
            TasksManager.Instance.OpenTask(this);
        }
        else
        {
            TasksManager.Instance.CloseTask(completed);
        }
    }

    /// <summary>
    /// Closes the task instantly without calling complete or fail
    /// </summary>
    public void CloseTask()
    {
        CommandOpen(false, false);
    }

    public void CloseTaskComplete()
    {
        CommandOpen(false, true);
    }

    public void Open()
    {
        // A task whose progress has reached 1 cannot be reopened.
        if (_progress >= 1f)
            return;

        _onOpen.Invoke();
        _open = true;
        InternalOpen();

        // The routine calls OpenedRoutine every frame until Close clears _open.
        StartCoroutine(BaseOpenedRoutine());

        if (_playerInput != null)
        {
            // The cursor is freed while the task is open and disabled again by Close. Both steps
            // are skipped if Awake found no UnityInput.
            _playerInput.DisableCursor = false;
        }
    }

    public void Close()
    {
        _onClose.Invoke();
        _open = false;
        InternalClose();

        if (_playerInput != null)
        {
            _playerInput.DisableCursor = true;
        }
    }

    protected virtual void InternalOpen()
    {

    }

    public virtual void ResetStatus()
    {
        _onReset.Invoke();
        _completionStatus = completionStatus.Idle;
        _progress = 0;

        Outline(true);
    }

    protected virtual void Complete()
    {
        // Completion runs once, and later calls do nothing until a reset sets the status back to
        // Idle.
        if (_completionStatus == completionStatus.Complete)
        {
            return;
        }

        if (_subTask)
        {
            // The parent does not finish here. It waits, and its subtask is reset and outlined. It
            // still falls through below, so its progress becomes 1, _onComplete fires and its
            // outline turns off.
            _completionStatus = completionStatus.WaitSubtask;
            _subTask.ResetStatus();
        }
        else
        {
            _completionStatus = completionStatus.Complete;

            if (_parentTasks.Count > 0)
            {
                var isFinal = false;

                // The parents are scanned in order, and only the first one waiting on a subtask is
                // marked Complete, without firing its events. With parents [A, B] and only A
                // waiting, A completes, isFinal stays false, and this task resets and returns
                // without _onComplete. With only B waiting, this task finishes. With none waiting,
                // it resets.
                for (int i = 0; i < _parentTasks.Count; i++)
                {
                    if (_parentTasks[i].CompletionStatus == completionStatus.WaitSubtask)
                    {
                        if (i == _parentTasks.Count - 1)
                        {
                            isFinal = true;
                        }
                        _parentTasks[i]._completionStatus = completionStatus.Complete;
                        break;
                    }
                }

                // Only complete if on the last parent
                if (!isFinal)
                {
                    ResetStatus();
                    return;
                }
            }
        }

        // This line is reached with no subtask and no parents, when the last parent was the
        // waiting one, or after entering WaitSubtask.
        _progress = 1f;

        _onComplete.Invoke();
        Outline(false);
    }

    public virtual void Fail()
    {
        // Failing keeps the completion status and does not close the task.
        _progress = 0;
        _onFailed.Invoke();
    }

    protected virtual void InternalClose()
    {

    }

    public void TryCompleteTask()
    {
        TryComplete();
    }

    protected virtual bool TryComplete()
    {
        // TryCompleteTask ignores this result.
        return true;
    }

    IEnumerator BaseOpenedRoutine()
    {
        while(_open == true)
        {
            OpenedRoutine();
            yield return null;
        }
    }

    protected virtual void OpenedRoutine()
    {

    }

    protected void DelayTask(System.Action callback)
    {
        StartCoroutine(delayTask(callback));
    }

    IEnumerator delayTask(System.Action callback)
    {
        // The callback is invoked one frame after the call.
        yield return null;
        callback.Invoke();
    }

    protected void DelayTask(UnityEvent callback)
    {
        StartCoroutine(delayTask(callback));
    }

    IEnumerator delayTask(UnityEvent callback)
    {
        yield return null;
        callback.Invoke();
    }

    [SerializeField]
    private string _interactMessage = "Press F to open";

    public bool CanInteract(GameObject character)
    {
        // Only Idle tasks accept interaction. Waiting or completed tasks return false and show no
        // message.
        var canInteract = _completionStatus == completionStatus.Idle;
        if(canInteract)
        {
            InteractMessageUI.Instance.ShowMessage(_interactMessage);
        }
        return canInteract;
    }

    public void Interact(GameObject character)
    {
        CommandOpen(true, false);
    }

    public string Instructions(GameObject character)
    {
        return _interactMessage;
    }
}
