// Stand-in for the Opsive Ultimate Character Controller's character: its state names, gravity,
// movement input and pose, and the abilities it runs. There is no animator or physics motor here.
using System.Collections.Generic;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Game;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character
{
    public class UltimateCharacterLocomotion : MonoBehaviour
    {
        [SerializeField]
        private Ability[] m_Abilities = new Ability[0];
        [SerializeField]
        private bool m_UseGravity = true;
        private readonly HashSet<string> _activeStates = new HashSet<string>();

        public int KinematicObjectIndex { get; private set; } = -1;
        public Vector2 InputVector { get; set; }
        public Vector3 MotorThrottle { get; set; }

        public bool UseGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        private void Awake()
        {
            KinematicObjectIndex = KinematicObjectManager.RegisterCharacter(this);
            foreach (Ability ability in m_Abilities)
            {
                ability.Initialize(this);
            }
        }

        private void Update()
        {
            foreach (Ability ability in m_Abilities)
            {
                if (ability.IsActive)
                {
                    ability.Update();
                }
                else
                {
                    // Asked each frame, as the character checks which abilities could start.
                    _ = ability.CanStart;
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            foreach (Ability ability in m_Abilities)
            {
                (ability as DetectObjectAbilityBase)?.Detect(other.gameObject);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            foreach (Ability ability in m_Abilities)
            {
                (ability as DetectObjectAbilityBase)?.Lose(other.gameObject);
            }
        }

        /// <summary>
        /// The action input: starts each ability that has an object detected, or stops it when it
        /// is active.
        /// </summary>
        internal void ToggleAbilities()
        {
            foreach (Ability ability in m_Abilities)
            {
                ability.Toggle();
            }
        }

        public void SetState(string stateName, bool active = true)
        {
            if (active)
            {
                _activeStates.Add(stateName);
            }
            else
            {
                _activeStates.Remove(stateName);
            }
        }

        public bool IsStateActive(string stateName)
        {
            return _activeStates.Contains(stateName);
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            transform.SetPositionAndRotation(position, rotation);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool snapAnimator, bool stopAllAbilities)
        {
            transform.SetPositionAndRotation(position, rotation);
        }
    }

    /// <summary>
    /// Turns the player's input into the character's: here the action key F, which starts or stops
    /// the character's abilities.
    /// </summary>
    public class UltimateCharacterLocomotionHandler : MonoBehaviour
    {
        private void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.F))
            {
                GetComponent<UltimateCharacterLocomotion>().ToggleAbilities();
            }
        }
    }
}
