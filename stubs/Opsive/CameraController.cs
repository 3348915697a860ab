// Stand-in for the Opsive Ultimate Character Controller's camera: its anchor and a first- or
// third-person view, with the event raised on a change of view.
using Opsive.UltimateCharacterController.Camera.ViewTypes;
using UnityEngine;
using UnityEngine.Events;

namespace Opsive.UltimateCharacterController.Camera
{
    public class CameraController : MonoBehaviour
    {
        [SerializeField]
        private Transform m_Anchor;
        private readonly ViewType _firstPerson = new ViewType(true);
        private readonly ViewType _thirdPerson = new ViewType(false);
        private bool _firstPersonPerspective;

        public Transform Anchor => m_Anchor;
        public ViewType ActiveViewType => _firstPersonPerspective ? _firstPerson : _thirdPerson;
        public UnityEvent<ViewType, bool> OnChangeViewTypesEvent { get; } = new UnityEvent<ViewType, bool>();

        public void SetPerspective(bool firstPersonPerspective)
        {
            _firstPersonPerspective = firstPersonPerspective;
            OnChangeViewTypesEvent.Invoke(ActiveViewType, true);
        }
    }
}

namespace Opsive.UltimateCharacterController.Camera.ViewTypes
{
    public class ViewType
    {
        internal ViewType(bool firstPersonPerspective)
        {
            FirstPersonPerspective = firstPersonPerspective;
        }

        public bool FirstPersonPerspective { get; }
    }
}
