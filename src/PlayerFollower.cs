/*
 * Copies the world position and rotation of the Player-tagged object onto this one; SnapToPlayer
 * needs Start to have run.
 */
using UnityEngine;

public class PlayerFollower : MonoBehaviour
{
    private Transform _player;

    private void Start()
    {
        _player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    public void SnapToPlayer()
    {
        transform.SetPositionAndRotation(_player.position, _player.rotation);
    }
}
