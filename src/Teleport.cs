/*
 * A character ability that moves the player into a detected HidingPlace and back out. Validation
 * caches the HidingPlace, starting schedules entry 0.02 s later, and stopping schedules exit 0.02
 * s later. On entry the current pose is recorded and the character is moved to the spot's teleport
 * point; on exit that recorded pose is restored. Update zeroes speed and input every frame so the
 * character does not move.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Game;

public class Teleport : DetectObjectAbilityBase
{
    private HidingPlace HidingSpot;
    private Vector3 StartingCharacterPos;
    private Quaternion StartingCharacterRot;

    protected override bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
    {
        if (!base.ValidateObject(obj, raycastHit))
        {
            return false;
        }

        HidingSpot = obj.GetCachedComponent<HidingPlace>();
        // Only objects carrying a HidingPlace pass, and the cached field is what EnterHidingSpot
        // and ExitHidingSpot later use.
        return HidingSpot != null;
    }

    protected override void AbilityStarted()
    {
        base.AbilityStarted();
        SchedulerBase.ScheduleFixed(0.02f, EnterHidingSpot);
    }

    void EnterHidingSpot()
    {
        HidingSpot.ToggleOccluder(true);
        // The pose is recorded so that ExitHidingSpot can put the character back where it started.
        StartingCharacterPos = m_CharacterLocomotion.transform.position;
        StartingCharacterRot = m_CharacterLocomotion.transform.rotation;
        ImmediateMove(HidingSpot.GetTeleportPoint(), HidingSpot.GetTeleportRotation());
    }

    protected override void AbilityStopped(bool force)
    {
        base.AbilityStopped(force);
        SchedulerBase.ScheduleFixed(0.02f, ExitHidingSpot);
    }

    void ExitHidingSpot()
    {
        HidingSpot.ToggleOccluder(false);
        ImmediateMove(StartingCharacterPos, StartingCharacterRot);
    }

    public override void Update()
    {
        base.Update();
        // Speed, input and throttle are cleared on every update, so movement input has no effect
        // through this ability.
        SetSpeedParameter(0);
        m_CharacterLocomotion.InputVector = Vector2.zero;
        m_CharacterLocomotion.MotorThrottle = Vector3.zero;
    }

    private void ImmediateMove(Vector3 pos, Quaternion rot)
    {
        m_CharacterLocomotion.SetPositionAndRotation(pos, rot, true, false);
    }
}
