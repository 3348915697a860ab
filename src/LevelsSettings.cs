/*
 * A settings asset that holds reward and difficulty tuning, saves the player's current level, and
 * turns a level number into an enemy count and per-enemy stats. Level power grows linearly with
 * the level number. GenerateLevelData spends that power on enemies first. It then splits what is
 * left into random packets, dealt in turn to speed, roam range and roam wait. Each total is scaled
 * by a power-score multiplier, divided by the enemy count, and clamped against _maxLevelStats.
 */
using DaBois.Saving;
using DaBois.Settings;
using System;
using UnityEngine;

/// <summary>
/// Manage level stats, such as reward value, enemies, etc
/// </summary>
[EasySettings("Among/LevelsSettings", "LevelsSettings", "Levels Settings", "Levels, Settings")]
public class LevelsSettings : EasySettingsProvider<LevelsSettings>
{
    [Header("Rewards")]
    [SerializeField]
    private int _baseLevelReward = 100;
    [SerializeField]
    private int _rewardByLevel = 50;

    public int BaseLevelReward { get { return _baseLevelReward; } }
    public int RewardByLevel { get { return _rewardByLevel; } }

    [Space]
    [Header("Levels Stats")]
    [SerializeField]
    private int _baseLevelPower = 100;
    [SerializeField]
    private int _levelPowerByLevelNumber = 25;

    public int BaseLevelPower { get { return _baseLevelPower; } }
    public int LevelPowerByLevelNumber { get { return _levelPowerByLevelNumber; } }

    [SerializeField]
    private int _minEnemies = 1;
    [SerializeField]
    private int _maxEnemies = 5;
    /// <summary>
    /// The cost step in the triangular enemy cost: n enemies cost _enemyCost × (0 + 1 + … + n−1).
    /// </summary>
    [SerializeField]
    private float _enemyCost = 100;

    /// <summary>
    /// Speed is capped at this value from above, while roam range and roam wait are raised to at
    /// least these values.
    /// </summary>
    [SerializeField]
    private LevelStats _maxLevelStats;
    /// <summary>
    /// Multipliers that turn score packets into stat values.
    /// </summary>
    [SerializeField]
    private LevelStats _levelStatsPowerScore;

    [Serializable]
    public class LevelStats
    {
        [SerializeField]
        private float _speed;
        [SerializeField]
        private float _roamRange;
        [SerializeField]
        private float _roamWait;

        public LevelStats(float speed, float roamRange, float roamWait)
        {
            _speed = speed;
            _roamRange = roamRange;
            _roamWait = roamWait;
        }

        public float Speed
        {
            get { return _speed; }
        }

        public float RoamRange
        {
            get { return _roamRange; }
        }

        public float RoamWait
        {
            get { return _roamWait; }

        }
    }

    public LevelStats LevelStatsPowerScore
    {
        get { return _levelStatsPowerScore; }
    }


    [Header("Saving")]
    [SerializeField]
    private SaveableAssetInt _currentLevelPath;
    public SaveableAssetInt CurrentLevelPath
    {
        get { return _currentLevelPath; }
    }

    /// <summary>
    /// Bounds on the size of each random packet drawn from the remaining stats score.
    /// </summary>
    private const int MAX_SCORE_PACKET = 100;
    private const int MIN_SCORE_PACKET = 10;

    [Serializable]
    public struct LevelData
    {
        public float speed;
        public float roamRange;
        public float roamWait;
        public int enemies;

        public LevelData(float speed, float roamRange, float roamWait, int enemies)
        {
            this.speed = speed;
            this.roamRange = roamRange;
            this.roamWait = roamWait;
            this.enemies = enemies;
        }
    }

    [Serializable]
    public class DebugStats
    {
        public float levelScore;
        public float enemiesScore;
        public float statsScore;
        public float speedBeforeDivision;
        public float roamRangeBeforeDivision;
        public float roamWaitBeforeDivision;

        public DebugStats()
        {

        }
        public DebugStats(float levelScore, float enemiesScore, float statsScore, float speedBeforeDivision, float roamRangeBeforeDivision, float roamWaitBeforeDivision)
        {
            this.levelScore = levelScore;
            this.enemiesScore = enemiesScore;
            this.statsScore = statsScore;
            this.speedBeforeDivision = speedBeforeDivision;
            this.roamRangeBeforeDivision = roamRangeBeforeDivision;
            this.roamWaitBeforeDivision = roamWaitBeforeDivision;
        }
    }


    /// <summary>
    /// Receives the debug output of the single-argument overload and is overwritten on each call.
    /// </summary>
    private static DebugStats _debugStats = new DebugStats();

    public override void RuntimeInit()
    {
        _instance = this;
    }

    public void SavePlayerLevel(int level)
    {
        // Writes through Saveable and then asks SaveManager to save; LoadPlayerLevel reads back
        // through Value.
        _currentLevelPath.Saveable.Value = level;
        SaveManager.Instance.Save(false);
    }

    public int LoadPlayerLevel()
    {
        return _currentLevelPath.Value;
    }

    /// <summary>
    /// Generate level data: stats and enemies amount
    /// </summary>
    /// <param name="currentLevel">Level number</param>
    public LevelData GenerateLevelData(int currentLevel)
    {
        return GenerateLevelData(currentLevel, out _debugStats);
    }

    /// <summary>
    /// Generate level data: stats and enemies amount
    /// </summary>
    /// <param name="currentLevel">Level number</param>
    public LevelData GenerateLevelData(int currentLevel, out DebugStats debugData)
    {
        float levelScore = GetLevelPower(currentLevel);
        float initialLevelScore = levelScore;
        Debug.Log("Level Score: " + initialLevelScore);

        float speedStat = 0;
        float roamRangeStat = 0;
        float roamCooldownStat = 0;

        //Get the enemies first, eased in (quad) between the min and max from settings
        float enemiesRandom = UnityEngine.Random.Range(0f, 1f);
        // Squaring biases the roll toward low enemy counts: 0.5 becomes 0.25.
        enemiesRandom = enemiesRandom * enemiesRandom; //get ease in quad
        // With min 1 and max 5, a squared roll of 0.25 gives 1 + RoundToInt(4 × 0.25) = 2 enemies.
        int enemies = _minEnemies + Mathf.RoundToInt((_maxEnemies - _minEnemies) * enemiesRandom);

        float enemiesScore = 0f;
        //enemies, e(n) = SUM(k=1,n) k*penaltyByLevel
        //we know the score, now get the last total n
        for (; enemies > 1; enemies--)
        {

            // The count is lowered until its cost falls strictly below the level score. For
            // example, at power 100 with cost 100: 5 enemies cost 1000, 4 cost 600, 3 cost 300 and
            // 2 cost exactly 100, so the loop ends at 1 enemy with enemiesScore left at 0.
            float enemyScore = 0f;
            for (int k = 0; k < enemies; k++)
            {
                enemyScore += k * this._enemyCost;
            }

            if (enemyScore < levelScore)
            {
                //Now set the total enemy value;
                enemiesScore = enemyScore;
                break;
            }
        }

        // Whatever the enemies did not use becomes the budget for stats.
        levelScore -= enemiesScore;
        float statsScore = levelScore;

        Debug.Log("Total Enemies: " + enemies + ", total enemy score: " + enemiesScore + ", available for stats: " + levelScore);
        //By default, we will add random proportions to speed, roamRange, and RoamCooldown TOTAL. So we will end up with TOTAL = speedTotal + wanderRangeTotal + wanderCooldownTotal

        //Calculate the speed packets

        int distributionIndex = 0;
        //iterate for the next scores
        float speedPacketsTotal = 0f;
        float roamRangePacketsTotal = 0f;
        float roamCooldownPacketsTotal = 0f;

        while (levelScore > 0)
        {
            // No packet may be larger than MAX_SCORE_PACKET or than the score still left.
            float maxThisPacket = Mathf.Min(levelScore, MAX_SCORE_PACKET);

            // The lower bound is MIN_SCORE_PACKET unless less than that remains. In that case both
            // bounds equal the remainder, the whole remainder is taken, and the loop ends. For
            // example, with 5 left, Range(5, 5) returns 5.
            float packet = UnityEngine.Random.Range(Mathf.Min(maxThisPacket, MIN_SCORE_PACKET), maxThisPacket);

            levelScore -= packet;

            // Packets go round-robin: speed, then roam range, then roam wait, then speed again.
            switch(distributionIndex)
            {
                case 0:
                    speedPacketsTotal += packet;
                    break;
                case 1:
                    roamRangePacketsTotal += packet;
                    break;
                case 2:
                    roamCooldownPacketsTotal += packet;
                    break;
            }

            distributionIndex++;
            if(distributionIndex >= 3)
            {
                distributionIndex = 0;
            }
        }

        // For example, 300 in speed packets with a Speed multiplier of 0.01 gives 3.
        float totalSpeedScore = speedPacketsTotal * _levelStatsPowerScore.Speed;
        float totalRoamRangeScore = roamRangePacketsTotal * _levelStatsPowerScore.RoamRange;
        float totalRoamWaitScore = roamCooldownPacketsTotal * _levelStatsPowerScore.RoamWait;

        // The stat is per enemy: 3 total speed shared by 2 enemies gives 1.5.
        speedStat += totalSpeedScore / enemies;
        roamRangeStat += totalRoamRangeScore / enemies;
        roamCooldownStat += totalRoamWaitScore / enemies;

        if (speedStat > _maxLevelStats.Speed)
        {
            speedStat = _maxLevelStats.Speed;
        }
        // The comparison is less-than, so roam range is raised to the configured value rather than
        // capped.
        if (roamRangeStat < _maxLevelStats.RoamRange)
        {
            roamRangeStat = _maxLevelStats.RoamRange;

        }
        if (roamCooldownStat < _maxLevelStats.RoamWait)
        {
            roamCooldownStat = _maxLevelStats.RoamWait;
        }

        Debug.Log("Generated Level Data: Lv: " + currentLevel + ", Score: " + initialLevelScore + ", Speed: " + speedStat + ", range: " + roamRangeStat + ", wait: " + roamCooldownStat + ", Enemies: " + enemies);

        // The debug fields hold the stat totals before they are divided by the enemy count.
        debugData = new DebugStats(initialLevelScore, enemiesScore, statsScore, totalSpeedScore, totalRoamRangeScore, totalRoamWaitScore);

        return new LevelData(speedStat, roamRangeStat, roamCooldownStat, enemies);
    }

    /// <summary>
    /// Get level reward amount
    /// </summary>
    /// <param name="currentLevel">Level number</param>
    public int GetLevelReward(int currentLevel)
    {
        // For example, level 3 with the defaults gives 100 + 3 × 50 = 250.
        return _baseLevelReward + (currentLevel * _rewardByLevel);
    }

    /// <summary>
    /// Get level power (score & difficulty)
    /// </summary>
    /// <param name="currentLevel">Level number</param>
    public int GetLevelPower(int currentLevel)
    {
        // For example, level 4 with the defaults gives 100 + 25 × 4 = 200; this value is the
        // budget that GenerateLevelData spends.
        return _baseLevelPower + (_levelPowerByLevelNumber * currentLevel);
    }
}
