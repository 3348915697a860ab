/*
 * Drives one enemy's movement speed, sounds and kill sequence, while a behaviour tree decides when
 * it patrols, chases or kills. Start adds the current level's difficulty offsets to the inspector
 * values and collects patrol waypoints from a container's children. Each frame, Update plays idle
 * or chase noises on a random timer, runs the kill animation while a kill is active, and sets the
 * NavMeshAgent speed from the chase state. SetChaseTarget switches between chasing and idle.
 * FreezeTarget starts a kill, and a static flag lets only one kill run across all enemies.
 * KillPlayer raises OnKillPlayer, which EndGame uses to show the loss screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using DaBois.Utilities;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Game;


public class ImpostorAI : MonoBehaviour
{
    [Header("Target")]
    [SerializeField] private string _targetTag = "Player";

    [Header("Speeds")]
    [SerializeField] private float _patrolSpeed = 10;
    [SerializeField] public float _pursueSpeed  = 10;

    [Header("Patrol")]
    [SerializeField, Tooltip("How much time the AI will pause at a patrol waypoint")] 
    public float _pauseDuration = 2.5f;

    [SerializeField, Range(0,100), Tooltip("% probability that the AI will pause after reaching a patrol waypoint")]
    public float _chanceToPause = 30f;

    [SerializeField, Tooltip("AI will change patrol route every X seconds")]
    public float _timeBeforePatrolChange = 40;

    [SerializeField, Tooltip("The AI will use this GameObject's children as patrol waypoints")]
    private Transform PatrolPointsContainer;
    private List<GameObject> _patrolPoints;

    [SerializeField, Tooltip("If AI is too far away from player... it will stop patrolling and start following him")]
    public float _roamRange = 30f;
    [SerializeField, Tooltip("If AI finishes a patrol while very close to the player... change to patrol away from him")]
    public float _tensionRange = 10f;
    [SerializeField, Tooltip("Time allowed to be too far away from player")] 
    private float _waitBeforeRoaming = 8f;
    [SerializeField, Tooltip("If AI very close to target for X amount of time... then it will change to patrol far away from target")]
    public float _tensionTime = 2;

    [Header("Pursue and search")]
    [SerializeField, Tooltip("If the AI loses line of sight of player...this dictates how much time the AI will search around the player's last known position")]
    public float _searchDuration = 2f;

    [Header("Kill")]
    [SerializeField, Tooltip("Distance at which the AI kills the target")] 
    public float _killRange = 1f;
    [SerializeField] private float _killRotationSpeed = 5f;

    [Space]
    [Header("Body Parts")]
    [SerializeField] private Transform _victimPivot;

    [Space]
    [Header("Sounds")]
    [SerializeField] private AdvanceRange _noisesPitch = new AdvanceRange(0.9f, 1.1f);
    [SerializeField] private AdvanceRange _idleNoisesRate = new AdvanceRange(1.0f, 5.0f);
    [SerializeField] private AdvanceRange _chaseNoisesRate = new AdvanceRange(1.0f, 5.0f);

    [SerializeField] private AudioClip[] _idleNoises;
    [SerializeField] private AudioClip[] _chaseNoises;

    [SerializeField] private AudioClip _killNoise;
    [SerializeField] private float _killNoiseDelay = 1.0f;
    [SerializeField] private AudioClip _spottingNoise;


    private GameObject _target;

    [SerializeField] public UnityEvent OnKillPlayer;

    private AudioSource _audio;
    /// <summary>
    /// Starts at zero, so the first idle noise can play on one of the first frames.
    /// </summary>
    private Timer _currentNoiseRate = new Timer(0f);
    private NavMeshAgent navMeshAgent;

    #region Getters/Setters
    public GameObject Target { 
        get { return _target; }
        set { _target = value; } 
    }

    public float TimeBeforePatrolInterruption { 
        get { return _timeBeforePatrolChange; } 
        set { _timeBeforePatrolChange = value; } 
    }

    public float PatrolWaitChance { 
        get { return _chanceToPause; } 
        set { _chanceToPause = value; } 
    }

    public float PatrolSpeed { 
        get { return _patrolSpeed; } 
        set { _patrolSpeed = value; } 
    }

    public float PatrolWait { 
        get { return _pauseDuration; } 
        set { _pauseDuration = value; } 
    }

    public float PursueSpeed { 
        get { return _pursueSpeed; } 
        set { _pursueSpeed = value; } 
    }


    public float RoamRange { 
        get { return _roamRange; } 
        set { _roamRange = value; } 
    }

    public float TensionRange { 
        get { return _tensionRange; } 
        set { _tensionRange = value; } 
    }

    public float WaitBeforeRoaming { 
        get { return _waitBeforeRoaming; } 
        set { _waitBeforeRoaming = value; } 
    }

    public float SearchDuration { 
        get { return _searchDuration; } 
        set { _searchDuration = value; } 
    }

    public float TensionTime { 
        get { return _tensionTime; } 
        set { _tensionTime = value; } 
    }

    public float KillRange { 
        get { return _killRange; } 
        set { _killRange = value; } 
    }

    public List<GameObject> PatrolPoints { 
        get { return _patrolPoints; } 
        set { _patrolPoints = value; } 
    }
    #endregion

    private void Awake()
    {
        _audio = GetComponent<AudioSource>();
        // Clears the static kill lock whenever any enemy awakes, so a lock left over from a
        // previous level does not block kills in the next.
        _killInProgress = false;
    }

    void Start()
    {
        GenerateStats();
        _patrolPoints = new List<GameObject>();
        foreach (Transform child in PatrolPointsContainer)
        {
            _patrolPoints.Add(child.gameObject);
        }
		_target = GameObject.FindGameObjectWithTag(_targetTag);
		navMeshAgent = GetComponent<NavMeshAgent>();
    }

    /// <summary>
    /// Offsets are added to the inspector values rather than replacing them. For example, a patrol
    /// speed of 10 with a level speed of 2 becomes 12. Because this runs in Start, it applies once
    /// per instance.
    /// </summary>
    private void GenerateStats()
    {
        LevelsSettings.LevelData level = LevelManager.Instance.LevelData;
        _patrolSpeed += level.speed;
        _pursueSpeed += level.speed;

        _roamRange += level.roamRange;
        _waitBeforeRoaming += level.roamWait;
    }

    public void SetPatrolPointsContainer(Transform container) 
    { 
        PatrolPointsContainer = container; 
    }


    // Update is called once per frame
    void Update()
    {
        NoisesRoutine();
        KillRoutine();
        SetAISpeed();
    }

    void SetAISpeed()
    {
        // The agent's speed is rewritten every frame, so setting it elsewhere has no lasting
        // effect.
        navMeshAgent.speed = _chasingTarget ? _pursueSpeed : _patrolSpeed;
    }

    void NoisesRoutine()
	{
        // Ambient noises stop during a kill, so they do not cut off the kill sound scheduled in
        // FreezeTarget.
        if (_killing)
        {
            return;
        }

        if (!_currentNoiseRate.Tick())
        {
            return;
        }
		else
		{
            // The pool follows the current chase state. Each array needs at least one clip,
            // because the random pick indexes into it.
            AudioClip[] noises = _chasingTarget ? _chaseNoises : _idleNoises;
            _audio.clip = noises[Random.Range(0, noises.Length)];
            _audio.pitch = _noisesPitch.GetRandom();
            _audio.Play();
            // The next delay is drawn from the matching rate range, so chase noises and idle
            // noises can recur at different rates.
            _currentNoiseRate.SetTime(_chasingTarget ? _chaseNoisesRate.GetRandom() : _idleNoisesRate.GetRandom());
		}
    }

    UltimateCharacterLocomotion _currentVictim;
    UltimateCharacterLocomotion _chaseTarget = null;
    bool _chasingTarget = false;

    bool _killing = false;
    bool _victimAttached = false;
    /// <summary>
    /// Static, so it is shared by every enemy: once one enemy starts a kill, FreezeTarget on any
    /// other returns early.
    /// </summary>
    static bool _killInProgress = false;
    void KillRoutine()
    {
        if (!_killing)
        {
            return;
        }

        if (_victimAttached == false)
        {
            // Both positions are flattened to one height, so the enemy and its victim turn only
            // around the vertical axis.
            Vector3 dir = _currentVictim.transform.position;
            dir.y = transform.position.y;
            // The Lerp factor is deltaTime × _killRotationSpeed. At 60 fps with speed 5 this
            // closes about 8% of the remaining angle each frame, giving an eased turn rather than
            // a snap.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir - transform.position), Time.deltaTime * _killRotationSpeed);

            Vector3 dirVictim = transform.position;
            dirVictim.y = _currentVictim.transform.position.y;
            _currentVictim.SetRotation(Quaternion.Lerp(_currentVictim.transform.rotation, Quaternion.LookRotation(dirVictim - _currentVictim.transform.position), Time.deltaTime * _killRotationSpeed));

            // This is a squared distance, so the victim attaches once it is within about 1.22
            // units of the pivot. From then on it is pinned to the pivot every frame.
            if ((_currentVictim.transform.position - _victimPivot.position).sqrMagnitude < 1.5f)
            {
                _victimAttached = true;
            }
        }
        else
        {
            //stick it
            _currentVictim.SetPositionAndRotation(_victimPivot.position, _victimPivot.rotation);
        }
    }

	public void SetChaseTarget(GameObject target)
	{
		if (!target)
		{
            _chaseTarget = null;
		}
		else
		{
            _chaseTarget = target.GetComponent<UltimateCharacterLocomotion>();
        }

		// Compares the bool flag with the looked-up component through Unity's object-to-bool
		// conversion. The spotting sound and the noise-timer reset therefore fire only when
		// chasing starts or stops, not when the target is set again to the same state.
		if (_chasingTarget != _chaseTarget)
        {
            _chasingTarget = _chaseTarget;
            _currentNoiseRate.SetTime(_chasingTarget ? _chaseNoisesRate.GetRandom() : _idleNoisesRate.GetRandom());

            _audio.clip = _spottingNoise;
            _audio.pitch = _noisesPitch.GetRandom();
            _audio.Play();
        }
	}

	public void FreezeTarget(GameObject target)
    {
        if (_killing)
        {
            return;
        }

        // The per-enemy check above and this shared lock both stop a second kill from starting.
        if (_killInProgress)
        {
            return;
        }

        _killInProgress = true;

        // Clearing the chase target and setting _killing hands control to KillRoutine and silences
        // NoisesRoutine from the next frame.
        _chaseTarget = null;
        _killing = true;
        _victimAttached = false;

        //Attacth target to enemy
        _currentVictim = target.GetComponent<UltimateCharacterLocomotion>();
        //close current task first: closing it clears "DeathStart"
        TasksManager.Instance.CloseTask(false);
        _currentVictim.SetState("DeathStart");

        _audio.clip = _killNoise;
        // The kill clip replaces any clip currently playing and starts after _killNoiseDelay
        // seconds.
        _audio.PlayDelayed(_killNoiseDelay);

        //open gameover screen
        LevelManager.Instance.Dying();
    }


    /// <summary>
    /// Raising this event is what reaches EndGame.OnLose. FreezeTarget alone opens the dying state
    /// but does not end the game.
    /// </summary>
    public void KillPlayer()
    {
        OnKillPlayer?.Invoke();
    }

    private void OnDrawGizmos()
	{
        DrawPatrolPointsGizmo();
    }

    /// <summary>
    /// The three radii are centred on the tagged player, not on this enemy, so the editor shows the
    /// areas that ImpostorAI's range settings refer to around the player.
    /// </summary>
    void DrawPatrolPointsGizmo()
	{
        GameObject player = GameObject.FindGameObjectWithTag("Player");

        //Roaming
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(player.transform.position, RoamRange);

        //Tension
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(player.transform.position, TensionRange);

        //kill radius
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(player.transform.position, KillRange);
    }
}
