using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System.Collections;

/// <summary>
/// Singleton that picks TaskCount objectives from the enabled BaseTasks in the scene, shows a text
/// line and minimap icon for each, and raises OnFinishedTasks once every chosen one completes.
/// </summary>
public class TaskList : MonoBehaviour
{
    public int TaskCount = 6;

    public GameObject TaskTextPrefab;
    public bl_MiniMapItem MiniMapIconPrefab;
    public Transform Container;

    [SerializeField] 
    private BaseTask[] _challengeTasks;
    private BaseTask _chosenChallengeTask;
    private List<GameObject> _tasksTexts = new List<GameObject>();
    public UnityEvent OnFinishedTasks;

    static TaskList _instance;

    // Previously set up tasks of the scene
    BaseTask[] TaskPool;

    // Out of the existing tasks, these are the ones that have been selected for this game.
    List<BaseTask> ChosenTasks;

    // All the mini map icons that have been spawned
    List<bl_MiniMapItem> MiniMapIcons;

    // Spawned gameobject
    GameObject _challengeTaskText;
    bl_MiniMapItem _challengeTaskMapIcon;

    // Counter for the complete tasks
    int CompletedTasksCount;
    private int _challengeTasksCount;

    public static TaskList Instance
    {
        get
        {
            return _instance;
        }
    }

    public int GetCompletedTasks
    {
        get
        {
            return CompletedTasksCount;
        }
    }

    public int ChallengeTasksCount
    {
        get
        {
            return _challengeTasksCount;
        }
    }
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    private void Start()
    {
        // Get a raw list of tasks
        var foundTasks = new List<BaseTask>(FindObjectsOfType<BaseTask>(false));

        // For each task in the found tasks
        for (int i = 0; i < foundTasks.Count; i++)
        {
            // If the current task is disabled, remove it
            if (foundTasks[i].enabled == false)
            {
                // Removing shifts later items down one slot, so i is stepped back to revisit the
                // same index.
                foundTasks.RemoveAt(i);
                i--;
            }
            else
            {
                // For each challenge task
                for (int j = 0; j < _challengeTasks.Length; j++)
                {
                    // If the foung tasks contain any of the challenge tasks, remove it from the options
                    if (foundTasks.Contains(_challengeTasks[j]))
                    {
                        // A challenge task is kept out of the pool so it can only appear through
                        // OnTasksLocked; i is stepped back because the list shrank.
                        foundTasks.Remove(_challengeTasks[j]);
                        i--;
                        break;
                    }
                }
            }
        }

        // Make an array out of them
        TaskPool = foundTasks.ToArray();

        ChosenTasks = new List<BaseTask>();
        MiniMapIcons = new List<bl_MiniMapItem>();

        // Must run after ChosenTasks and MiniMapIcons exist, since ClearPreviousTasks iterates and
        // clears both.
        ChooseRandomTasks();

        TasksManager.Instance.OnTasksLocked.AddListener(OnTasksLocked);
        TasksManager.Instance.OnTasksUnlocked.AddListener(OnTasksUnlocked);
    }
    
    private void OnTasksLocked()
    {
        _challengeTasksCount++;

        // Random.Range with int bounds excludes the max, so any index of _challengeTasks can be
        // picked; an empty array would throw here.
        _chosenChallengeTask = _challengeTasks[Random.Range(0, _challengeTasks.Length)];
        _chosenChallengeTask.SetProgress(0);
        _chosenChallengeTask.enabled = true;

        // _tasksTexts and MiniMapIcons were filled in the same order as ChosenTasks, so index i
        // refers to the same objective in all three.
        for (int i = 0; i < ChosenTasks.Count; i++)
        {
            _tasksTexts[i].SetActive(false);
            // Unity's overloaded bool test is false for an icon already destroyed by
            // OnTaskCompleted.
            if (MiniMapIcons[i])
            {
                MiniMapIcons[i].HideItem();
            }
            
            ChosenTasks[i].Outline(false);
        }

        _challengeTaskMapIcon = Instantiate(MiniMapIconPrefab, _chosenChallengeTask.transform);
        _challengeTaskMapIcon.transform.localPosition = Vector3.zero;
        _challengeTaskMapIcon.transform.localRotation = Quaternion.identity;

        var taskText = Instantiate(TaskTextPrefab, Container).GetComponent<TMP_Text>();
        taskText.text = _chosenChallengeTask.Name;
        _challengeTaskText = taskText.gameObject;
    }

    private void OnTasksUnlocked()
    {
        for (int i = 0; i < ChosenTasks.Count; i++)
        {
            _tasksTexts[i].SetActive(true);

            // Completed objectives stay unoutlined and without an icon when the list comes back.
            if (ChosenTasks[i].CompletionStatus != BaseTask.completionStatus.Complete)
            {
                ChosenTasks[i].Outline(true);
                // Null-conditional skips only a true null, not an icon destroyed by
                // OnTaskCompleted.
                MiniMapIcons[i]?.ShowItem();
            }
        }

        _challengeTaskText.SetActive(false);
        _challengeTaskMapIcon.HideItem();
        // The next lock makes a new line and icon, so these go.
        Destroy(_challengeTaskText);
        Destroy(_challengeTaskMapIcon.gameObject);
    }

    void Update()
    {
    }

    /// <summary>
    /// Pick TaskCount random tasks from the task pool available in the scene
    /// </summary>
    void ChooseRandomTasks()
    {
        if (TaskCount <= 0)
            return;

        ClearPreviousTasks();

        GetRandomTaskFromPool();

        SetupChosenTasks();

        DeactivateTasksOutOfList();
    }

    // Remove references to any previous tasks
    void ClearPreviousTasks()
    {
        ChosenTasks.Clear();

        foreach (Transform child in Container)
        {
            Destroy(child.gameObject);
        }

        foreach (var taskIcon in MiniMapIcons)
        {
            Destroy(taskIcon.gameObject);
        }

        MiniMapIcons.Clear();
    }

    // Get a random task from the predefined task pool
    void GetRandomTaskFromPool()
    {
        int badLoopCounter = 0;

        // With fewer distinct tasks than TaskCount the loop can never fill; the counter below
        // stops it after 1000 picks in a row without a new task.
        while (ChosenTasks.Count < TaskCount)
        {
            int pick = Random.Range(0, TaskPool.Length);
            BaseTask randomTask = TaskPool[pick];
            bool cancel = false;

            foreach (BaseTask currentTasks in ChosenTasks)
            {
                // Compared by GameObject, so two BaseTask components on one object count as one
                // choice.
                if (randomTask.gameObject == currentTasks.gameObject)
                {
                    cancel = true;
                    break;
                }
            }

            if (!cancel)
            {
                ChosenTasks.Add(randomTask);

                badLoopCounter = 0;
            }

            badLoopCounter++;
            if (badLoopCounter > 1000)
            {
                Debug.LogError("BREAKING OUT OF INFINITE LOOP");
                break;
            }
        }
    }

    // Get all the required information
    void SetupChosenTasks()
    {
        foreach (BaseTask chosenTask in ChosenTasks)
        {
            chosenTask.ResetStatus();

            // Setup MiniMap icon
            var miniMapItem = Instantiate(MiniMapIconPrefab, chosenTask.transform);
            miniMapItem.transform.localPosition = Vector3.zero;
            miniMapItem.transform.localRotation = Quaternion.identity;
            MiniMapIcons.Add(miniMapItem);

            // Setup Task text in the container
            var taskText = Instantiate(TaskTextPrefab, Container).GetComponent<TMP_Text>();
            _tasksTexts.Add(taskText.gameObject);

            // Tasks with an empty name get a blank line, but still count toward finishing.
            if (chosenTask.Name != "")
            {
                taskText.text = chosenTask.Name;
            }

            chosenTask.OnComplete.AddListener(() => OnTaskCompleted(taskText, miniMapItem.gameObject));


        }
    }

    /// <summary>
    /// this is called when a chosen task is completed
    /// </summary>
    void OnTaskCompleted(TMP_Text taskText, GameObject miniMapIcon)
    {
        taskText.color = Color.green;
        Destroy(miniMapIcon);

        CompletedTasksCount++;

        // Example: with 6 chosen tasks, OnFinishedTasks fires on the sixth completion.
        if (CompletedTasksCount >= ChosenTasks.Count)
        {
            // Deferred one frame so listeners of the completing task's OnComplete finish first.
            StartCoroutine(finishedRoutine());
        }
    }

    // set the progress of the pool tasks that were not chosen to 1 so they are not accessible this time.
    void DeactivateTasksOutOfList()
    {
        foreach (BaseTask poolTask in TaskPool)
        {
            bool cancel = false;
            foreach (BaseTask chosenTask in ChosenTasks)
            {
                if (poolTask.gameObject == chosenTask.gameObject)
                {
                    cancel = true;
                    break;
                }
            }

            if (!cancel)
            {
                // Progress 1 runs Complete and closes through TasksManager, so leftover tasks read
                // as done and cannot be opened.
                poolTask.SetProgress(1);
            }
        }
    }

    void OnDrawGizmos()
    {
        if (ChosenTasks == null)
            return;

        Gizmos.color = Color.cyan;

        foreach (BaseTask chosenTask in ChosenTasks)
        {
            var start = chosenTask.gameObject.transform.position;
            // Line is drawn 1000 units upward so chosen tasks show from far off in the scene view.
            var end = chosenTask.gameObject.transform.position + Vector3.up * 1000;

            if (chosenTask.CompletionStatus == BaseTask.completionStatus.Complete)
            {
                // The colour is not reset, so every task drawn after the first completed one is
                // green too.
                Gizmos.color = Color.green;
            }
            Gizmos.DrawLine(start, end);
        }
    }

    IEnumerator finishedRoutine()
    {
        yield return null;
        OnFinishedTasks?.Invoke();
    }
}
