// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour, with coroutines and Invoke.
// The frame loop in Host sends the scripts' messages.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                Host.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Host.Invoke(this, methodName, time);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal int _resumeFrame;
        internal float _resumeTime;
        internal bool _done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }
}
