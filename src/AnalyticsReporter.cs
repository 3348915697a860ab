/*
 * Sends Unity Analytics custom events for level start, restart, game over, win and hat purchase.
 * Each event is a dictionary of parameters keyed by the EventKeys names. One instance persists
 * across scene loads, and any later copy destroys itself in Awake. StartLevel records the time
 * that RestartLevel, Gameover and Win later turn into a coarse playtime bucket, so it must run
 * after each level loads and before those calls. Level and task figures are read from the
 * LevelManager and TaskList singletons at the moment each event is sent.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsReporter : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to reach Awake and never cleared, so Instance keeps pointing at it
    /// for the rest of the session.
    /// </summary>
    private static AnalyticsReporter _instance;
    /// <summary>
    /// Scene-relative time taken in StartLevel. Because Time.timeSinceLevelLoad restarts from zero
    /// on every scene load, this value is only meaningful for the level in which StartLevel last
    /// ran.
    /// </summary>
    private float _playStartTime;



    /// <summary>
    /// Parameter names shared by every event below, so one statistic is reported under the same key
    /// in each event that carries it.
    /// </summary>
    public static class EventKeys
	{
        public static string LEVEL = "Level";
        public static string ENEMIES = "Enemies";
        public static string COMPLETEDTASKS = "Completed Tasks";
        public static string CHALLENGETASKS = "Challenge Tasks";
        public static string PLAYTIME = "Playtime";
        public static string PURCHASEDHAT = "Purchased Hat";
    }

    public static AnalyticsReporter Instance => _instance;

    void Awake()
    {
        // A surviving instance from an earlier scene wins, and the duplicate placed in the newly
        // loaded scene removes its whole GameObject.
        if (_instance)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void StartLevel()
	{
		// Stored before the event is sent. Later events measure elapsed play from this point, not
		// from the scene load.
		_playStartTime = Time.timeSinceLevelLoad;

		Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add(EventKeys.LEVEL, LevelManager.Instance.CurrentLevel);
        eventParams.Add(EventKeys.ENEMIES, LevelManager.Instance.LevelData.enemies);

        Analytics.CustomEvent("Start Level", eventParams);
		Debug.Log("Reported start level: " + LevelManager.Instance.CurrentLevel);
	}

	public void RestartLevel()
    {
        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add(EventKeys.LEVEL, LevelManager.Instance.CurrentLevel);
        eventParams.Add(EventKeys.ENEMIES, LevelManager.Instance.LevelData.enemies);
        eventParams.Add(EventKeys.COMPLETEDTASKS, TaskList.Instance.GetCompletedTasks);
        eventParams.Add(EventKeys.CHALLENGETASKS, TaskList.Instance.ChallengeTasksCount);
        eventParams.Add(EventKeys.PLAYTIME, GetFormattedPlaytime());

        Analytics.CustomEvent("Restart Level", eventParams);
    }

    public void Gameover()
	{
        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add(EventKeys.LEVEL, LevelManager.Instance.CurrentLevel);
        eventParams.Add(EventKeys.ENEMIES, LevelManager.Instance.LevelData.enemies);
        eventParams.Add(EventKeys.COMPLETEDTASKS, TaskList.Instance.GetCompletedTasks);
        eventParams.Add(EventKeys.CHALLENGETASKS, TaskList.Instance.ChallengeTasksCount);
        eventParams.Add(EventKeys.PLAYTIME, GetFormattedPlaytime());

        Analytics.CustomEvent("Game Over", eventParams);
	}

    /// <summary>
    /// Unlike RestartLevel and Gameover, this event carries no completed-task count.
    /// </summary>
    public void Win()
	{
        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add(EventKeys.LEVEL, LevelManager.Instance.CurrentLevel);
        eventParams.Add(EventKeys.ENEMIES, LevelManager.Instance.LevelData.enemies);
        eventParams.Add(EventKeys.CHALLENGETASKS, TaskList.Instance.ChallengeTasksCount);
        eventParams.Add(EventKeys.PLAYTIME, GetFormattedPlaytime());

        Analytics.CustomEvent("Win", eventParams);
        Debug.Log("Reported win level: " + LevelManager.Instance.CurrentLevel);
    }

    /// <summary>
    /// Takes no level data, so it can be sent from a shop outside a level.
    /// </summary>
    public void PurchaseHat(string hatName)
    {

        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add(EventKeys.PURCHASEDHAT, hatName);

        Analytics.CustomEvent("Purchase Hat", eventParams);
    }

    /// <summary>
    /// Sorts elapsed seconds into the bands that the events report. Each test is an exclusive upper
    /// bound, checked in order. For example, 95 seconds fails every test up to 90 and matches time
    /// &lt; 120, giving "1 and half Minute".
    /// </summary>
    private string GetFormattedPlaytime()
    {
        // The cast truncates toward zero, so 9.9 seconds counts as 9 and falls in the "Less than
        // 10 Seconds" band.
        int time = (int)(Time.timeSinceLevelLoad - _playStartTime);

        if (time < 10)
            return "Less than 10 Seconds";
        if (time < 20)
            return "10 Seconds";
        if (time < 30)
            return "20 Seconds";
        if (time < 40)
            return "30 Seconds";
        if (time < 50)
            return "40 Seconds";
        if (time < 60)
            return "50 Seconds";
        // From one minute onward the bands widen: 60–89, 90–119, then 120–179, 180–239 and 240–299
        // seconds.
        if (time < 90)
            return "1 Minute";
        if (time < 120)
            return "1 and half Minute";
        if (time < 180)
            return "2 Minutes";
        if (time < 240)
            return "3 Minutes";
        if (time < 300)
            return "4 Minutes";

        // Reached at 300 seconds or more.
        return "More than 5 minutes";
    }

}
