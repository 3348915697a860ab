/*
 * Ends a level and drives the end screen. In Start it locates the tagged player, every ImpostorAI
 * and the task list, and it hooks OnLose to each AI's OnKillPlayer event and OnWin to task
 * completion. Either outcome calls FinishGame, which freezes the player and all AI and fills the
 * reward and next-level labels. It then raises the matching UnityEvent, requests a skippable ad
 * and reports to AnalyticsReporter. The button methods hand navigation to LevelManager, and
 * DoubleReward asks AdsManager for a rewarded ad whose success comes back through AdsManagerEvent.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Game;
using Opsive.UltimateCharacterController.Input;
using UnityEngine.AI;

public class EndGame : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _rewardText;
    [SerializeField] private TextMeshProUGUI _nextLevelText;

	public string PlayerTag = "Player";

	private UltimateCharacterLocomotionHandler PlayerCharacter;
	private UltimateCharacterLocomotion PlayerLocomotion;
    private UnityInput PlayerInput;

    /// <summary>
    /// Filled once in Start, so only AI present at that moment are frozen by FinishGame.
    /// </summary>
    private UltimateCharacterLocomotion[] AILocomotions;

	public UnityEvent OnLoseEvent;
	public UnityEvent OnWinEvent;
    [SerializeField] private UnityEvent _onDoubleReward;

	private void Start()
    {
       // A player carrying the tag must exist when Start runs, because the components below are
       // read from it directly.
       GameObject PlayerObj = GameObject.FindGameObjectWithTag(PlayerTag);
		PlayerLocomotion = PlayerObj.GetComponent<UltimateCharacterLocomotion>();
		PlayerCharacter = PlayerObj.GetComponent<UltimateCharacterLocomotionHandler>();
		PlayerInput = PlayerObj.GetComponent<UnityInput>();

		ImpostorAI[] AI = FindObjectsOfType<ImpostorAI>();
		AILocomotions = new UltimateCharacterLocomotion[AI.Length];
        for (int i = 0; i < AI.Length; i++)
        {
            AILocomotions[i] = AI[i].GetComponent<UltimateCharacterLocomotion>();
            AI[i].OnKillPlayer.AddListener(OnLose);
        }

        // The null-conditional skips the win hook when no TaskList exists, leaving loss as the
        // only way this screen can open.
        TaskList.Instance?.OnFinishedTasks.AddListener(OnWin);
        AdsManager.Instance.OnStateChange += AdsManagerEvent;
        // Hides and locks the cursor for gameplay.
        ShowCursor(false);
    }

    private void OnDestroy()
    {
	    // Unsubscribes so the AdsManager singleton does not keep calling into this destroyed
	    // component.
	    AdsManager.Instance.OnStateChange -= AdsManagerEvent;
    }

    public void ShowCursor(bool show = true)
    {
	    Cursor.visible = show;
	    Cursor.lockState = show ? CursorLockMode.None : CursorLockMode.Locked;
    }

    /// <summary>
    /// The cursor is released last, after the ad request and analytics report.
    /// </summary>
    private void OnLose()
	{
        FinishGame();
        OnLoseEvent?.Invoke();
        AdsManager.Instance.SkipableAd();

        AnalyticsReporter.Instance.Gameover();
        ShowCursor();
    }

    private void OnWin()
    {
        FinishGame();
        OnWinEvent?.Invoke();
        AdsManager.Instance.SkipableAd();

        AnalyticsReporter.Instance.Win();
        ShowCursor();
    }

    private void AdsManagerEvent(AdsManager.state state, AdsManager.reward reward)
    {
	    // Other ad outcomes and reward types are ignored here.
	    if (state == AdsManager.state.Success && reward == AdsManager.reward.DoubleReward)
	    {
		    Debug.Log("Double rewarding");
            _onDoubleReward.Invoke();
		    if (_rewardText)
		    {
                // Written after the listeners of _onDoubleReward have doubled LevelManager's
                // reward, so the label shows the doubled amount.
                _rewardText.text = "+ " + LevelManager.Instance.CurrentReward;
            }
        }
    }

    public void FinishGame()
	{
		// Zeroes the player's pending kinematic movement input before the handler is disabled.
		// Otherwise the player could keep moving with the last input.
		KinematicObjectManager.SetCharacterMovementInput(PlayerLocomotion.KinematicObjectIndex, 0, 0);
		PlayerCharacter.enabled = false;

		if (PlayerInput != null)
        {
			PlayerInput.enabled = false;
		}

		// Each AI has its locomotion, navigation, chase logic and behaviour tree disabled, so none
		// of them keep acting after the game ends.
		for (int i = 0; i < AILocomotions.Length; i++)
        {
			AILocomotions[i].enabled = false;
            AILocomotions[i].GetComponent<NavMeshAgent>().enabled = false;
            AILocomotions[i].GetComponent<ImpostorAI>().enabled = false;
			AILocomotions[i].GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled = false;

		}

        // Closes whatever task UI is open. The false argument is passed to TasksManager as shown.
        TasksManager.Instance.CloseTask(false);
        
        if (_rewardText)
        {
            // The reward shown is for the level after the current one. With CurrentLevel 2, it
            // shows GetLevelReward(3), matching "LVL 3" below.
            _rewardText.text = "+ " + DaBois.Settings.EasySettingsProvider<LevelsSettings>.Instance.GetLevelReward(LevelManager.Instance.CurrentLevel + 1);
        }

        if (_nextLevelText)
        {
            _nextLevelText.text = "LVL " + (LevelManager.Instance.CurrentLevel + 1);
        }

        ShowCursor();
    }

    /// <summary>
    /// Hides and locks the cursor again, since gameplay resumes.
    /// </summary>
    public void Restart()
    {
        LevelManager.Instance.RestartGame();
        ShowCursor(false);
    }

    public void NextLevel()
    {
        LevelManager.Instance.NextLevel();
        ShowCursor(false);
    }

    /// <summary>
    /// Leaves the cursor visible and unlocked for menu navigation.
    /// </summary>
    public void MainMenu()
	{
        LevelManager.Instance.MainMenu();
        ShowCursor();
    }

    public void DoubleReward()
	{
        AdsManager.Instance.ShowRewardAds(AdsManager.reward.DoubleReward);
    }
}
