/*
 * Relays the events of every HidingPlace in the scene to UnityEvents wired in the inspector, and
 * shows a hide prompt each frame while the player is inside a hiding-spot zone. Start subscribes
 * to the spots that exist at that moment, and OnDestroy unsubscribes from the spots found when it
 * runs. The enter and exit handlers set _inTrigger, and Update reads it to decide whether to show
 * the prompt.
 */
using UnityEngine;
using UnityEngine.Events;

public class DetectHidingSpotEvents : MonoBehaviour
{
    public UnityEvent OnPlayerActivatedHidingSpot;
    public UnityEvent OnPlayerDeactivatedHidingSpot;
    public UnityEvent OnPlayerEnteredHidingSpotZone;
    public UnityEvent OnPlayerExitedHidingSpotZone;
    [SerializeField]
    private string _hideMessage = "Press F to hide";

    private bool _inTrigger;

    void Start()
    {
        // Only hiding places present when Start runs are subscribed, so any spawned later raise no
        // events here.
        foreach (HidingPlace hidingPlace in FindObjectsOfType<HidingPlace>())
        {
            hidingPlace.OnActivatedHidingSpot += OnActivatedHidingSpot;
            hidingPlace.OnDeactivatedHidingSpot += OnDeactivatedHidingSpot;
            hidingPlace.OnEnteredTrigger += OnEnteredTrigger;
            hidingPlace.OnExitedTrigger += OnExitedTrigger;
        }
    }

    void OnDestroy()
    {
        _inTrigger = false;
        foreach (HidingPlace hidingPlace in FindObjectsOfType<HidingPlace>())
        {
            hidingPlace.OnActivatedHidingSpot -= OnActivatedHidingSpot;
            hidingPlace.OnDeactivatedHidingSpot -= OnDeactivatedHidingSpot;
            hidingPlace.OnEnteredTrigger -= OnEnteredTrigger;
            hidingPlace.OnExitedTrigger -= OnExitedTrigger;
        }
    }

    void OnEnteredTrigger()
    {
        _inTrigger = true;
        OnPlayerEnteredHidingSpotZone?.Invoke();
    }
    void OnExitedTrigger()
    {
        _inTrigger = false;
        OnPlayerExitedHidingSpotZone?.Invoke();
    }

    void OnActivatedHidingSpot()
    {
        OnPlayerActivatedHidingSpot?.Invoke();
    }
    void OnDeactivatedHidingSpot()
    {
        OnPlayerDeactivatedHidingSpot?.Invoke();
    }


    void Update()
    {
        if (_inTrigger)
        {
            // The message is pushed again on every frame while in the zone; nothing in this class
            // clears it when the player leaves.
            InteractMessageUI.Instance.ShowMessage(_hideMessage);
        }
    }
}
