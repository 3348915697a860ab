// Stand-in for the Opsive Ultimate Character Controller's abilities: an ability runs on its
// character while active; a detect-object ability starts on an object whose trigger the character
// is in; the Interact ability interacts with such an object's IInteractableTarget.
using System;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Character.Abilities
{
    [Serializable]
    public abstract class Ability
    {
        protected UltimateCharacterLocomotion m_CharacterLocomotion;

        internal bool IsActive { get; private set; }

        internal void Initialize(UltimateCharacterLocomotion characterLocomotion)
        {
            m_CharacterLocomotion = characterLocomotion;
        }

        internal virtual bool CanStart => true;

        internal void Toggle()
        {
            if (IsActive)
            {
                StopAbility();
            }
            else if (CanStart)
            {
                IsActive = true;
                AbilityStarted();
            }
        }

        protected void StopAbility()
        {
            IsActive = false;
            AbilityStopped(false);
        }

        protected virtual void AbilityStarted()
        {
        }

        protected virtual void AbilityStopped(bool force)
        {
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Sets the animator's speed parameter; there is no animator here.
        /// </summary>
        protected void SetSpeedParameter(float value)
        {
        }
    }

    [Serializable]
    public abstract class DetectObjectAbilityBase : Ability
    {
        protected GameObject m_DetectedObject;

        internal override bool CanStart => m_DetectedObject != null;

        internal void Detect(GameObject obj)
        {
            if (!IsActive && ValidateObject(obj, null))
            {
                m_DetectedObject = obj;
            }
        }

        internal void Lose(GameObject obj)
        {
            if (!IsActive && m_DetectedObject == obj)
            {
                m_DetectedObject = null;
            }
        }

        protected virtual bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
        {
            return obj != null;
        }
    }

    /// <summary>
    /// Interacts with the detected object's IInteractableTarget: it can start only while the
    /// target's CanInteract is true, and it stops as soon as it has interacted.
    /// </summary>
    [Serializable]
    public class Interact : DetectObjectAbilityBase
    {
        internal override bool CanStart => base.CanStart && m_DetectedObject.GetComponent<IInteractableTarget>().CanInteract(m_CharacterLocomotion.gameObject);

        protected override bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
        {
            return base.ValidateObject(obj, raycastHit) && obj.GetComponent<IInteractableTarget>() != null;
        }

        protected override void AbilityStarted()
        {
            m_DetectedObject.GetComponent<IInteractableTarget>().Interact(m_CharacterLocomotion.gameObject);
            StopAbility();
        }
    }
}
