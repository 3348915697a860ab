// Stand-in for the Opsive framework's game services: the kinematic object manager that takes a
// character's movement input, the scheduler, the interactable target interface, the player input
// component and the cached component lookup.
using System;
using System.Collections.Generic;
using Opsive.UltimateCharacterController.Character;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Game
{
    public static class KinematicObjectManager
    {
        private static readonly List<UltimateCharacterLocomotion> _characters = new List<UltimateCharacterLocomotion>();

        internal static int RegisterCharacter(UltimateCharacterLocomotion character)
        {
            _characters.Add(character);
            return _characters.Count - 1;
        }

        public static void SetCharacterMovementInput(int characterIndex, float horizontalMovement, float forwardMovement)
        {
            _characters[characterIndex].InputVector = new Vector2(horizontalMovement, forwardMovement);
        }
    }
}

namespace Opsive.UltimateCharacterController.Traits
{
    public interface IInteractableTarget
    {
        bool CanInteract(GameObject character);
        void Interact(GameObject character);
    }
}

namespace Opsive.UltimateCharacterController.Input
{
    public class UnityInput : MonoBehaviour
    {
        public bool DisableCursor { get; set; } = true;
    }
}

namespace Opsive.Shared.Game
{
    /// <summary>
    /// Runs each scheduled action once its delay has passed, from a scheduler object that the first
    /// call makes and that stays across scene loads.
    /// </summary>
    public class SchedulerBase : MonoBehaviour
    {
        private static SchedulerBase _instance;
        private readonly List<(float time, Action action)> _scheduled = new List<(float, Action)>();
        private float _time;

        public static void ScheduleFixed(float delay, Action action)
        {
            if (!_instance)
            {
                GameObject scheduler = new GameObject("Scheduler");
                DontDestroyOnLoad(scheduler);
                _instance = scheduler.AddComponent<SchedulerBase>();
            }
            _instance._scheduled.Add((_instance._time + delay, action));
        }

        private void Update()
        {
            _time += UnityEngine.Time.deltaTime;
            foreach ((float time, Action action) scheduled in _scheduled.ToArray())
            {
                if (_time >= scheduled.time)
                {
                    _scheduled.Remove(scheduled);
                    scheduled.action();
                }
            }
        }
    }

    public static class GameObjectExtensions
    {
        public static T GetCachedComponent<T>(this GameObject gameObject)
        {
            return gameObject.GetComponent<T>();
        }
    }
}
