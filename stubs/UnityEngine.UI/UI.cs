// Stand-in for UnityEngine.UI: text, image and toggle components that hold what they show, and the
// toggle group that keeps one of its toggles on. Nothing is drawn here.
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
        [SerializeField]
        private ToggleGroup m_Group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { m_Group = value; }
        }

        /// <summary>
        /// A new value raises onValueChanged; turning on first turns the group's other toggles off.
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
                if (value && m_Group)
                {
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in FindObjectsOfType<Toggle>())
            {
                if (other.group == this && other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
