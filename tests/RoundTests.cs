/*
 * Plays rounds of the play scene, reached through Game.Play or the main menu. Checks cover how
 * level data sets up the impostors, how the task list tracks the chosen tasks, and what winning,
 * losing, pausing and restarting do. They also cover which analytics lines reach Game.Log. Lines
 * reads the task list's text children, ChosenTasks matches scene tasks to those lines by name, and
 * Win completes them all and steps one frame so the round can end. Level data, reward and power
 * are also checked directly on the levels settings.
 */
using System.Linq;
using DaBois.Settings;
using Opsive.UltimateCharacterController.Character;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Returns one TMP_Text per child of the list container, in child order.
    /// </summary>
    static TMP_Text[] Lines => TaskList.Instance.Container.Cast<Transform>().Select(t => t.GetComponent<TMP_Text>()).ToArray();

    /// <summary>
    /// Returns the tasks whose Name equals a listed line's text, so a blank name matches a blank
    /// line.
    /// </summary>
    static BaseTask[] ChosenTasks => Object.FindObjectsOfType<BaseTask>().Where(t => Lines.Any(l => l.text == t.Name)).ToArray();

    static void Win()
    {
        foreach (BaseTask task in ChosenTasks)
        {
            task.SetProgress(1);
        }
        // Gives the round one frame to notice the completions.
        Host.Step();
    }

    [Fact]
    public void LevelManagerSpawnsTheLevelsImpostorsWithItsStats()
    {
        Game.Play(4);

        LevelsSettings.LevelData level = LevelManager.Instance.LevelData;
        ImpostorAI[] impostors = Object.FindObjectsOfType<ImpostorAI>();
        Assert.Equal(level.enemies, impostors.Length);
        foreach (ImpostorAI impostor in impostors)
        {
            // At level 4 every impostor spawns at x = 20 with base stats 2, 4, 30 and 8 plus the
            // level's bonuses, and has four patrol points.
            Assert.Equal(20, impostor.transform.position.x);
            Assert.Equal(2 + level.speed, impostor.PatrolSpeed, 4);
            Assert.Equal(4 + level.speed, impostor.PursueSpeed, 4);
            Assert.Equal(30 + level.roamRange, impostor.RoamRange, 4);
            Assert.Equal(8 + level.roamWait, impostor.WaitBeforeRoaming, 4);
            Assert.Equal(4, impostor.PatrolPoints.Count);
        }
    }

    [Fact]
    public void TaskListShowsEachChosenTaskAndFinishesWithTheLast()
    {
        Game.Play();

        // Sorted because this test does not rely on the list's order.
        Assert.Equal(new[] { "Download data", "Empty garbage", "Fix wiring", "Simon says" }, Lines.Select(l => l.text).OrderBy(t => t));
        Assert.Equal(4, Object.FindObjectsOfType<bl_MiniMapItem>().Length);
        BaseTask[] tasks = ChosenTasks;
        for (int i = 0; i < tasks.Length; i++)
        {
            tasks[i].SetProgress(1);
            Host.Step();
            // Each completion turns one more line green, and the win panel appears only after the
            // last.
            Assert.Equal(i + 1, Lines.Count(l => l.color == Color.green));
            Assert.Equal(i == tasks.Length - 1, GameObject.Find("WinPanel") != null);
        }
        // Once all tasks are complete, no minimap items remain.
        Assert.Empty(Object.FindObjectsOfType<bl_MiniMapItem>());

        // A chosen task with an empty name shows a blank line and still counts.
        Game.MainMenu().Play();
        // Renamed between Play and the first step, so the list is built with the blank name, and
        // the round must still be winnable.
        GameObject.Find("WiringTask").GetComponent<BaseTask>().Set("_name", "");
        Host.Step();
        Win();
        Assert.NotNull(GameObject.Find("WinPanel"));
    }

    [Fact]
    public void TaskListMarksTheTasksLeftOutDone()
    {
        MainMenu menu = Game.MainMenu();
        menu.Play();
        // Also set before the first step. With 2, the list shows two lines, the two chosen enabled
        // tasks stay Idle, and every other enabled task gets a different status.
        TaskList.Instance.TaskCount = 2;
        Host.Step();

        Assert.Equal(2, Lines.Length);
        BaseTask[] pool = Object.FindObjectsOfType<BaseTask>().Where(t => t.enabled).ToArray();
        Assert.Equal(2, pool.Count(t => t.CompletionStatus == BaseTask.completionStatus.Idle));
        Assert.All(pool.Where(t => !ChosenTasks.Contains(t)), t => Assert.NotEqual(BaseTask.completionStatus.Idle, t.CompletionStatus));
    }

    [Fact]
    public void WinningPaysAndSavesTheNextLevelAndTheAdDoublesTheReward()
    {
        Game.Play();
        ImpostorAI impostor = Object.FindObjectOfType<ImpostorAI>();

        Win();

        // Winning disables the player's locomotion handler and the impostor's AI, NavMeshAgent and
        // locomotion.
        Assert.False(Game.Player.GetComponent<UltimateCharacterLocomotionHandler>().enabled);
        Assert.False(impostor.enabled || impostor.GetComponent<NavMeshAgent>().enabled || impostor.GetComponent<UltimateCharacterLocomotion>().enabled);
        // Level 1 pays 200, saves level 2 as the next level, and logs both the win with level 2
        // and a shown ad.
        Assert.Equal("+ 200", Game.Text("RewardText"));
        Assert.Equal("LVL 2", Game.Text("NextLevelText"));
        Assert.Equal(200, Game.Shop.LoadPlayerMoney());
        Assert.Equal(2, Game.Levels.LoadPlayerLevel());
        Assert.Contains(Game.Log, m => m.StartsWith("Analytics: Win {Level: 2"));
        Assert.Contains("Ad shown", Game.Log);

        // Doubling pays the 200 again, so both the text and the saved money become 400.
        Object.FindObjectOfType<EndGame>().DoubleReward();

        Assert.Equal("+ 400", Game.Text("RewardText"));
        Assert.Equal(400, Game.Shop.LoadPlayerMoney());

        Object.FindObjectOfType<EndGame>().NextLevel();
        Host.Step();
        Assert.Equal("Level:2", Game.Text("LevelText"));
    }

    [Fact]
    public void LosingEndsTheRoundWithoutPay()
    {
        Game.Play(3);

        // Killing the player ends the round as a loss: no pay and level 3 is kept, although the
        // panel still names level 4 as next.
        Object.FindObjectOfType<ImpostorAI>().KillPlayer();

        Assert.NotNull(GameObject.Find("LosePanel"));
        Assert.Null(GameObject.Find("WinPanel"));
        Assert.Equal("LVL 4", Game.Text("NextLevelText"));
        Assert.Equal(0, Game.Shop.LoadPlayerMoney());
        Assert.Equal(3, Game.Levels.LoadPlayerLevel());
        Assert.Contains(Game.Log, m => m.StartsWith("Analytics: Game Over {Level: 3"));

        Object.FindObjectOfType<EndGame>().Restart();
        Host.Step();
        Assert.Null(GameObject.Find("LosePanel"));
        // Restart replays the same level, 3.
        Assert.Equal(3, LevelManager.Instance.CurrentLevel);
    }

    [Fact]
    public void WinningAnOlderLevelKeepsTheSavedLevel()
    {
        MainMenu menu = Game.MainMenu(5);
        menu.SwitchLevel(false);
        menu.Play();
        Host.Step();

        // Winning level 4 while 5 is saved pays 350 and leaves the saved level at 5.
        Win();

        Assert.Equal(5, Game.Levels.LoadPlayerLevel());
        Assert.Equal(350, Game.Shop.LoadPlayerMoney());
        Object.FindObjectOfType<EndGame>().MainMenu();
        Host.Step();
        Assert.Equal("Level 5", Game.Text("SelectedLevelText"));
    }

    [Fact]
    public void LevelDataSpendsThePowerOnEnemiesAndStatsWithinTheCaps()
    {
        for (int level = 1; level <= 10; level++)
        {
            LevelsSettings.LevelData data = Game.Levels.GenerateLevelData(level, out LevelsSettings.DebugStats debug);

            Assert.InRange(data.enemies, 1, 5);
            // Enemies cost 100 × n(n-1)/2 of the level score, so 1 enemy costs 0, 3 cost 300 and 5
            // cost 1000. That cost must stay below the level score, and the rest goes to stats.
            Assert.Equal(100 * data.enemies * (data.enemies - 1) / 2, debug.enemiesScore);
            Assert.True(debug.enemiesScore < debug.levelScore);
            Assert.Equal(debug.levelScore - debug.enemiesScore, debug.statsScore);
            Assert.InRange(data.speed, 0, 3);
            Assert.True(data.roamRange >= 1 && data.roamWait >= 0.5f);
        }
        // Level 1000 hits the speed cap of 3.
        Assert.Equal(3, Game.Levels.GenerateLevelData(1000).speed);
    }

    [Fact]
    public void RewardAndPowerGrowWithTheLevel()
    {
        Assert.Equal(250, Game.Levels.GetLevelReward(3));
        // Power 200 at level 4 fits the menu's 125 at level 1 and 175 at level 3, which is 25 per
        // level.
        Assert.Equal(200, Game.Levels.GetLevelPower(4));
    }

    [Fact]
    public void PauseStopsTimeAndTheMenuResumes()
    {
        Game.Play();
        PauseMenu pauseMenu = Object.FindObjectOfType<PauseMenu>();

        // Escape pauses through input on the next frame, while Pause(false) resumes without
        // needing a frame.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("PausePanel"));

        pauseMenu.Pause(false);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(GameObject.Find("PausePanel"));

        pauseMenu.Pause(true);
        // Restarting from a paused game must put the time scale back to 1.
        pauseMenu.Restart();
        Host.Step();
        Assert.Equal(1, Time.timeScale);
        Assert.Contains(Game.Log, m => m.StartsWith("Analytics: Restart Level"));

        Object.FindObjectOfType<PauseMenu>().MainMenu();
        Host.Step();
        Assert.NotNull(Object.FindObjectOfType<MainMenu>());

        // A play scene without EndGame pauses from the pause button too.
        Object.FindObjectOfType<MainMenu>().Play();
        // Deactivated before the first frame, to show that the pause button works without EndGame.
        Object.FindObjectOfType<EndGame>().gameObject.SetActive(false);
        Host.Step();
        Object.FindObjectOfType<PauseMenu>().Pause(true);
        Assert.NotNull(GameObject.Find("PausePanel"));
    }

    [Fact]
    public void AnalyticsReportStartAndRestartWithThePlaytime()
    {
        Game.Play();
        int enemies = LevelManager.Instance.LevelData.enemies;
        Assert.Contains("Analytics: Start Level {Level: 1, Enemies: " + enemies + "}", Game.Log);

        // A single 25 s step is reported in the 20 Seconds bucket.
        Host.Step(25);
        LevelManager.Instance.RestartGame();

        Assert.Contains("Analytics: Restart Level {Level: 1, Enemies: " + enemies + ", Completed Tasks: 0, Challenge Tasks: 0, Playtime: 20 Seconds}", Game.Log);
    }

    [Theory]
    [InlineData(9, "Less than 10 Seconds")]
    [InlineData(59, "50 Seconds")]
    [InlineData(95, "1 and half Minute")]
    [InlineData(299, "4 Minutes")]
    [InlineData(301, "More than 5 minutes")]
    public void PlaytimeIsReportedInBuckets(float seconds, string bucket)
    {
        // Buckets round down, so 59 s reads 50 Seconds and 299 s reads 4 Minutes; times below 10 s
        // and above 5 minutes get their own wording.
        Game.Play();
        Host.Step(seconds);

        Object.FindObjectOfType<ImpostorAI>().KillPlayer();

        Assert.Contains(Game.Log, m => m.StartsWith("Analytics: Game Over") && m.EndsWith("Playtime: " + bucket + "}"));
    }

    [Fact]
    public void HudShowsThePlayedLevel()
    {
        Game.Play(6);

        Assert.Equal("Level:6", Game.Text("LevelText"));
    }
}
