// Stand-in for the Opsive Ultimate Character Controller's abilities: an ability runs on its
// character while active; a detect-object ability starts on an object whose trigger the character
// is in.
using System;
using Opsive.UltimateCharacterController.Character;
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
                IsActive = false;
                AbilityStopped(false);
            }
            else if (CanStart)
            {
                IsActive = true;
                AbilityStarted();
            }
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
        private GameObject _detectedObject;

        internal override bool CanStart => _detectedObject != null;

        internal void Detect(GameObject obj)
        {
            if (!IsActive && ValidateObject(obj, null))
            {
                _detectedObject = obj;
            }
        }

        internal void Lose(GameObject obj)
        {
            if (!IsActive && _detectedObject == obj)
            {
                _detectedObject = null;
            }
        }

        protected virtual bool ValidateObject(GameObject obj, RaycastHit? raycastHit)
        {
            return obj != null;
        }
    }
}
