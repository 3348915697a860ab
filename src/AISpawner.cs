using UnityEngine;

/// <summary>
/// Places the level's impostors at the spawn points in turn and hands each the patrol points
/// container, which ImpostorAI needs before its Start.
/// </summary>
public class AISpawner : MonoBehaviour
{
    [SerializeField]
    Transform[] _spawnPoints;
    [SerializeField]
    Transform _patrolPointsContainer;

    public void SetupImpostors(ImpostorAI[] impostors)
    {
        for (int i = 0; i < impostors.Length; i++)
        {
            Transform spawnPoint = _spawnPoints[i % _spawnPoints.Length];
            impostors[i].transform.SetPositionAndRotation(spawnPoint.position, spawnPoint.rotation);
            impostors[i].SetPatrolPointsContainer(_patrolPointsContainer);
        }
    }
}
