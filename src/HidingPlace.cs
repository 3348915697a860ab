/*
 * A hiding-spot trigger that reports when the player enters or leaves its zone. When toggled on,
 * it hides the player behind an occluder, switches the camera to first person and turns off
 * gravity. The camera controller, the player locomotion and the camera offset are static, so every
 * instance shares them, and the first Start that runs looks them up. Teleport calls
 * ToggleOccluder(true) on entry, places the player with GetTeleportPoint and GetTeleportRotation,
 * and calls ToggleOccluder(false) on exit, after which ResetCamera restores the perspective the
 * player had before.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using Opsive.UltimateCharacterController.Camera;

public class HidingPlace : MonoBehaviour
{
    public UnityAction OnEnteredTrigger;
    public UnityAction OnExitedTrigger;

    public GameObject Occluder;
    [SerializeField] protected Transform TeleportPoint;

    public UnityAction OnActivatedHidingSpot;
    public UnityAction OnDeactivatedHidingSpot;

    private static Opsive.UltimateCharacterController.Camera.CameraController CameraManager;
    private static Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion Player;
    private static Vector3 CameraOffset;
    /// <summary>
    /// Holds the perspective to restore on exit; it is overwritten on each entry.
    /// </summary>
    private bool isPlayerInFirstPerson = true;

    // Start is called before the first frame update
    void Start()
    {
        if (CameraManager == null)
        {
            CameraManager = FindObjectOfType<Opsive.UltimateCharacterController.Camera.CameraController>();
        }
        if(Player ==  null)
        {
            Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion[] players = FindObjectsOfType<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
            foreach(var player in players)
            {
                // The first locomotion tagged "Player" wins; if none is tagged, Player stays null
                // and ToggleOccluder will fail when it sets gravity.
                if(player.tag == "Player")
                {
                    Player = player;
                    break;
                }
            }
        }
        StartCoroutine(InitialiseCameraOffset());
 
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerTrigger"))
        {
            OnEnteredTrigger?.Invoke();
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayerTrigger"))
        {
            OnExitedTrigger?.Invoke();
        }
    }

    IEnumerator InitialiseCameraOffset()
    {
        // The anchor offset is read only after a 0.1 s delay rather than directly in Start.
        yield return new WaitForSeconds(.1f);
        // A zero vector means the offset has not been computed yet, so the first instance to get
        // here sets it for all the others.
        if (CameraOffset == Vector3.zero)
        {
            CameraOffset = CameraManager.Anchor.position - CameraManager.transform.position;
            Debug.Log(CameraOffset);
            // Only the vertical part is kept: a difference of (0.2, 1.5, -0.4) becomes (0, 1.5,
            // 0).
            CameraOffset.x = 0;
            CameraOffset.z = 0;
        }
    }

    public void ToggleOccluder(bool enteredHidingSpot)
    {
        if (enteredHidingSpot)
        {
            // The current perspective is recorded before SetPerspective(true) below replaces it.
            isPlayerInFirstPerson = CameraManager.ActiveViewType.FirstPersonPerspective;
        }
        Occluder.SetActive(enteredHidingSpot);
        // Called on both entry and exit, so the camera is set to true either way; on exit,
        // ResetCamera then applies the saved value.
        CameraManager?.SetPerspective(true);
        Player.UseGravity = !enteredHidingSpot;
        if (!enteredHidingSpot)
        {
            // The saved perspective is restored 0.02 s later, after the forced switch above.
            StartCoroutine(ResetCamera());
        }

        if (enteredHidingSpot)
        {
            OnActivatedHidingSpot?.Invoke();
        }
        else
        {
            OnDeactivatedHidingSpot?.Invoke();
        }
    }

    IEnumerator ResetCamera()
    {
        yield return new WaitForSeconds(0.02f);
        CameraManager?.SetPerspective(isPlayerInFirstPerson);
    }
    public Vector3 GetTeleportPoint()
    {
        // The target is raised by the shared vertical offset above the spot's teleport transform.
        return TeleportPoint.position + CameraOffset;
    }
    public Quaternion GetTeleportRotation()
    {
        return TeleportPoint.rotation;
    }
}
