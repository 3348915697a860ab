// Stand-in for UnityEngine.UI: text, image and toggle components that hold what they show. Nothing
// is drawn here.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Toggle : Behaviour
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// A new value raises onValueChanged.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
