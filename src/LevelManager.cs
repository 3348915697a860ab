/*
 * Runs one level. Awake picks the level index, generates that level's data and starts a randomly
 * timed challenge timer. Start spawns the data's count of impostors for the spawner and subscribes
 * to the win and task-unlock events. Update locks tasks when the timer fires and toggles pause on
 * Escape until a win or death sets the game-over flag. Pausing sets Time.timeScale to zero, so
 * every scene-loading method restores it first; the static selected level outlives reloads,
 * carrying NextLevel's increment into the next Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using DaBois.Settings;
using DaBois.Utilities;

public class LevelManager : MonoBehaviour
{
    private static LevelManager _instance;
    public static LevelManager Instance => _instance;

    [SerializeField]
    private ImpostorAI _impostorPrefab;        
    
    public delegate void d_pause(bool paused);
    public d_pause OnPause;

    /// <summary>
    /// -1 means no level has been chosen yet, so Awake falls back to the saved player level.
    /// </summary>
    private static int _selectedLevel = -1;
    public static int SelectedLevel
    {
        get => _selectedLevel;
        // Clamps to saved progress: with saved level 3, setting 5 stores 3.
        set
        {
            if (value > EasySettingsProvider<LevelsSettings>.Instance.LoadPlayerLevel())
                value = EasySettingsProvider<LevelsSettings>.Instance.LoadPlayerLevel();
            _selectedLevel = value;
        }
    }

    private int _currentLevel;
    public int CurrentLevel => _currentLevel;

    private LevelsSettings.LevelData _levelData;
    public LevelsSettings.LevelData LevelData => _levelData;

    private Timer _challengeTaskTime;

    private bool _gamePaused;
    public bool GamePaused => _gamePaused;

    private bool _gameOver;

    private int _currentReward;
    public int CurrentReward => _currentReward;

    private EndGame _endGame;

    private void Awake()
    {      
        _instance = this;
        
        if (SelectedLevel < 0)
            SelectedLevel = EasySettingsProvider<LevelsSettings>.Instance.LoadPlayerLevel();
        _currentLevel = SelectedLevel;

        _levelData = EasySettingsProvider<LevelsSettings>.Instance.GenerateLevelData(_currentLevel);

        _challengeTaskTime = new Timer(EasySettingsProvider<TasksSettings>.Instance.ChallengeTaskRate.GetRandom());
        _challengeTaskTime.Reset();
    }

    private void Start()
    {
        ImpostorAI[] impostors = new ImpostorAI[_levelData.enemies];
        for(int i = 0; i < _levelData.enemies; i++)
        impostors[i] = Instantiate(_impostorPrefab);

        FindObjectOfType<AISpawner>().SetupImpostors(impostors);

        _endGame = FindObjectOfType<EndGame>();
        _endGame?.OnWinEvent.AddListener(OnWinGame);

        TasksManager.Instance.OnTasksUnlocked.AddListener(OnTasksUnlocked);

        AnalyticsReporter.Instance.StartLevel();
    }

    public void RestartGame()
    {
        AnalyticsReporter.Instance.RestartLevel();

        Time.timeScale = 1.0f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void NextLevel()
    {
        SelectedLevel++;
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void MainMenu()
    {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(EasySettingsProvider<MainSettings>.Instance.MainMenuScene);
    }

    public void Pause()
    {
        Pause(!_gamePaused);
    }
    public void Pause(bool pause)
    {
        _gamePaused = pause;
        Time.timeScale = _gamePaused ? 0 : 1;
        OnPause?.Invoke(_gamePaused);

        // The scene may lack EndGame, as in Start.
        _endGame?.ShowCursor(pause);
    }

    private void OnWinGame()
    {
        _challengeTaskTime.Clear();
        _gameOver = true;

        // Reward and progress use the next index: winning level 2 with saved level 2 saves 3, so
        // NextLevel's increment then passes the clamp.
        _currentLevel++;

        _currentReward = EasySettingsProvider<LevelsSettings>.Instance.GetLevelReward(_currentLevel);
        EasySettingsProvider<ShopSettings>.Instance.SavePlayerMoney(EasySettingsProvider<ShopSettings>.Instance.LoadPlayerMoney() + _currentReward);

        // Replays never lower progress: winning level 2 with saved level 5 gives 3, which is not
        // saved.
        if (_currentLevel <= EasySettingsProvider<LevelsSettings>.Instance.LoadPlayerLevel())
            return;
        EasySettingsProvider<LevelsSettings>.Instance.SavePlayerLevel(_currentLevel);
    }
    /// <summary>
    /// Credits the reward once more, then doubles CurrentReward to the total earned: a reward of 50
    /// adds another 50 and CurrentReward becomes 100.
    /// </summary>
    public void DoubleReward()
    {
        EasySettingsProvider<ShopSettings>.Instance.SavePlayerMoney(EasySettingsProvider<ShopSettings>.Instance.LoadPlayerMoney() + _currentReward);
        _currentReward += _currentReward;
    }

    public void Dying()
    {
        // Unpausing restores timeScale to 1, and the game-over flag then stops Update from ticking
        // the timer or reading Escape.
        Pause(false);
        _gameOver = true;
    }

    private void OnTasksUnlocked()
    {
        _challengeTaskTime.Reset();
    }
    
    private void Update()
    {
        if (_gameOver)
            return;

        if (_challengeTaskTime.Running && _challengeTaskTime.Tick())
        {
            TasksManager.Instance.LockTasks(true);
        }

        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
    }
}
