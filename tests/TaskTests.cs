/*
 * Exercises the play scene's tasks after Game.Play. It covers opening a task as the player, the
 * task camera and closing, the states that refuse to open, and progress states. It also covers
 * pointer clicks through the task camera, Simon says, subtasks and the challenge timer. Open
 * interacts directly and reports whether any Camera exists 0.6 s later, which here marks an open
 * task view. Watch and Press play Simon says by reading which step objects light up and clicking
 * the matching buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Input;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TaskTests
{
    static T Task<T>(string name) where T : BaseTask
    {
        // Returns the first task of type T whose GameObject has that name; First throws if there
        // is none.
        return Object.FindObjectsOfType<T>().First(t => t.name == name);
    }

    static bool Open(BaseTask task)
    {
        ((IInteractableTarget)task).Interact(Game.Player);
        // 0.6 s covers the delay before the task camera appears, which the interaction test places
        // between 0.4 and 0.6 s.
        Host.Run(0.6f);
        return Object.FindObjectOfType<Camera>() != null;
    }

    /// <summary>
    /// Runs frames while Simon says shows its sequence and returns the steps that lit up, in order.
    /// </summary>
    static List<int> Watch(SimonSaysTask simon, int length)
    {
        GameObject[] steps = Enumerable.Range(0, 4).Select(i => simon.transform.Cast<Transform>().First(t => t.name == "Step " + i).gameObject).ToArray();
        List<int> seen = new List<int>();
        bool[] lit = new bool[4];
        // Records a step each time its object turns active from inactive, so a step shown twice is
        // seen twice. It keeps stepping until length steps are seen and all are dark again, so
        // presses never land while the sequence is showing.
        while (seen.Count < length || steps.Any(s => s.activeSelf))
        {
            Host.Step();
            for (int i = 0; i < 4; i++)
            {
                if (steps[i].activeSelf && !lit[i])
                {
                    seen.Add(i);
                }
                lit[i] = steps[i].activeSelf;
            }
        }
        return seen;
    }

    static void Press(int button)
    {
        // Sends the press straight to the button's clickable, without going through the pointer.
        GameObject.Find("Button " + button).GetComponent<TaskClickable>().OnClickDown();
    }

    [Fact]
    public void InteractingOpensTheTaskAndEscapeClosesItOnce()
    {
        Game.Play();
        BaseTask task = Task<BaseTask>("WiringTask");
        TasksManager tasks = TasksManager.Instance;
        int closes = 0;
        tasks.OnTaskClose += () => closes++;

        // Standing on the task shows the prompt after one frame; F then opens the task through
        // input.
        Game.Player.transform.position = task.transform.position;
        Host.Step();
        Assert.Equal("Press F to open", Game.Text("Prompt"));

        Host.PressKey(KeyCode.F);
        Host.Step();
        Assert.Equal("OpenTask", Game.Find<AudioSource>("TasksManager").clip.name);
        // While the task is open, the player's DeathStart state is active, the cursor is visible,
        // and the input component stops hiding it.
        Assert.True(Game.Player.GetComponent<UltimateCharacterLocomotion>().IsStateActive("DeathStart"));
        Assert.True(Cursor.visible);
        Assert.False(Game.Player.GetComponent<UnityInput>().DisableCursor);
        Host.Run(0.4f);
        Assert.Null(Object.FindObjectOfType<Camera>());
        Host.Run(0.2f);
        Camera camera = Object.FindObjectOfType<Camera>();
        // The camera sits at the task's camera point, and the title shows the task's name.
        Assert.Equal(task.CameraPoint.position, camera.transform.position);
        Assert.Equal(-257, camera.cullingMask);
        Assert.Equal("Fix wiring", Game.Find<UnityEngine.UI.Text>("TaskTitle").text);

        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Null(Object.FindObjectOfType<Camera>());
        Assert.False(Game.Player.GetComponent<UltimateCharacterLocomotion>().IsStateActive("DeathStart"));
        Assert.Equal("CloseTask", Game.Find<AudioSource>("TasksManager").clip.name);
        Assert.True(Game.Player.GetComponent<UnityInput>().DisableCursor);

        // A second Escape, with the task already closed, does not raise OnTaskClose again.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal(1, closes);

        // Moving away from the task removes the prompt.
        Game.Player.transform.position = Vector3.zero;
        Host.Step();
        Assert.Null(GameObject.Find("Prompt"));
    }

    [Fact]
    public void LockedFinishedAndWaitingTasksRefuseToOpen()
    {
        Game.Play();
        BaseTask download = Task<BaseTask>("DownloadTask");
        BaseTask upload = Task<BaseTask>("UploadTask");

        // Upload refuses to open at first. Once download reaches 1 it waits for its subtask and
        // itself refuses.
        Assert.False(Open(upload));
        download.SetProgress(1);
        Assert.Equal(BaseTask.completionStatus.WaitSubtask, download.CompletionStatus);
        Assert.False(download.CanInteract(Game.Player));
        Assert.False(Open(download));
        Task<BaseTask>("GarbageTask").SetProgress(1);
        Assert.False(Open(Task<BaseTask>("GarbageTask")));

        // Locking refuses ordinary tasks, but the reactor still opens.
        TasksManager.Instance.LockTasks(true);
        Assert.False(Open(Task<BaseTask>("WiringTask")));
        Assert.True(Open(Task<BaseTask>("ReactorTask")));
    }

    [Fact]
    public void SetProgressCompletesAtOneAndResetsAtZero()
    {
        Game.Play();
        BaseTask task = Task<BaseTask>("WiringTask");

        // Progress below 1 stays Idle, 1 completes the task and stops it from opening, and 0
        // returns it to Idle.
        task.SetProgress(0.5f);
        Assert.Equal(BaseTask.completionStatus.Idle, task.CompletionStatus);
        task.SetProgress(1);
        Assert.Equal(BaseTask.completionStatus.Complete, task.CompletionStatus);
        Assert.False(Open(task));
        task.SetProgress(0);
        Assert.Equal(BaseTask.completionStatus.Idle, task.CompletionStatus);
    }

    [Fact]
    public void ClicksThroughTheTaskCameraReachTheControlUnderThePointer()
    {
        Game.Play();
        BaseTask task = Task<BaseTask>("WiringTask");
        List<string> clicks = new List<string>();
        GameObject control = new GameObject("Control");
        control.AddComponent<Collider>().size = Vector3.one * 0.2f;
        // Placed one unit in front of the camera point, so the small collider lies under the
        // screen centre once the task camera is there.
        control.transform.position = task.CameraPoint.position + Vector3.forward;
        UnityEvent Click(string name)
        {
            UnityEvent click = new UnityEvent();
            click.AddListener(() => clicks.Add(name));
            return click;
        }
        control.AddComponent<TaskClickable>().Set("_onClickDown", Click("down")).Set("_onClickDrag", Click("drag")).Set("_onClickUp", Click("up"));
        Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2);

        // A click before any task is open reaches nothing, as no camera is present.
        Host.SetMouse(centre, true);
        Host.Step();
        Host.SetMouse(centre, false);
        Host.Step();
        Assert.Empty(clicks);

        Open(task);
        // Pressing away from the control and releasing over it raises nothing, so a click must
        // start on the control.
        Host.SetMouse(centre + Vector3.up * 200, true);
        Host.Step();
        Host.SetMouse(centre, false);
        Host.Step();
        Assert.Empty(clicks);

        // Pressing on the control, dragging off and releasing still raises down, drag and up on
        // it.
        Host.SetMouse(centre, true);
        Host.Step();
        Host.SetMouse(centre + Vector3.up * 200, true);
        Host.Step();
        Host.SetMouse(centre, false);
        Host.Step();
        Assert.Equal(new[] { "down", "drag", "up" }, clicks);
    }

    [Fact]
    public void SimonSaysCompletesWhenTheWholeSequenceIsRepeated()
    {
        Game.Play();
        SimonSaysTask simon = Task<SimonSaysTask>("SimonTask");
        Open(simon);

        // Each round's sequence is one step longer, from 1 to 3. Repeating the third finishes the
        // task and closes its camera.
        for (int level = 1; level <= 3; level++)
        {
            foreach (int step in Watch(simon, level))
            {
                Press(step);
            }
        }

        Assert.Equal(BaseTask.completionStatus.Complete, simon.CompletionStatus);
        Assert.Null(Object.FindObjectOfType<Camera>());
    }

    [Fact]
    public void SimonSaysFailsOnAWrongPressAndStartsANewSequence()
    {
        Game.Play();
        SimonSaysTask simon = Task<SimonSaysTask>("SimonTask");
        Open(simon);
        int first = Watch(simon, 1)[0];
        Press(first);
        List<int> sequence = Watch(simon, 2);

        // Adding 1 mod 4 always gives a button other than the first expected step.
        Press((sequence[0] + 1) % 4);

        Assert.True(Game.Find<AudioSource>("WrongAudio").isPlaying);
        Assert.Null(GameObject.Find("SimonIndicator 0"));
        // After the mistake, indicator 0 is gone, a new one-step sequence shows, and the task
        // stays Idle.
        Assert.Single(Watch(simon, 1));
        Assert.Equal(BaseTask.completionStatus.Idle, simon.CompletionStatus);
    }

    [Fact]
    public void SubtaskCompletesItsWaitingParent()
    {
        Game.Play();
        BaseTask download = Task<BaseTask>("DownloadTask");
        BaseTask upload = Task<BaseTask>("UploadTask");

        // Download at 1 waits for upload, and completing upload then completes both.
        download.SetProgress(1);
        Assert.Equal(BaseTask.completionStatus.WaitSubtask, download.CompletionStatus);
        Assert.Equal(BaseTask.completionStatus.Idle, upload.CompletionStatus);

        Assert.True(Open(upload));
        upload.SetProgress(1);

        Assert.Equal(BaseTask.completionStatus.Complete, download.CompletionStatus);
        Assert.Equal(BaseTask.completionStatus.Complete, upload.CompletionStatus);
    }

    [Fact]
    public void TheChallengeTimerLocksTasksUntilTheChallengeIsDone()
    {
        Game.Play();
        BaseTask reactor = Task<BaseTask>("ReactorTask");

        // One 121 s step starts the challenge: tasks lock, and only the reactor's minimap item and
        // list line stay visible.
        Host.Step(121);
        Assert.True(TasksManager.Instance.TasksLocked);
        Assert.All(Object.FindObjectsOfType<bl_MiniMapItem>().Where(i => i.transform.parent != reactor.transform), i => Assert.False(i.IsVisible));
        Assert.Equal(new[] { "Reactor meltdown" }, TaskList.Instance.Container.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<TMPro.TMP_Text>().text));
        Assert.False(Open(Task<BaseTask>("WiringTask")));
        Assert.True(Open(reactor));

        // Completing the reactor unlocks the tasks and restores the four lines and the minimap
        // items.
        reactor.SetProgress(1);
        Assert.False(TasksManager.Instance.TasksLocked);
        Assert.Equal(4, TaskList.Instance.Container.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.All(Object.FindObjectsOfType<bl_MiniMapItem>().Where(i => i.transform.parent != reactor.transform), i => Assert.True(i.IsVisible));

        // Another 121 s step brings the challenge count to 2.
        Host.Step(121);
        Assert.Equal(2, TaskList.Instance.ChallengeTasksCount);
    }
}
