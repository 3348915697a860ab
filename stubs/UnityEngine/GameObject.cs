// Stand-in for UnityEngine.GameObject: a named, tagged object holding its Transform and
// components, active or not in the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _kept;
        internal bool _asset;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        /// <summary>
        /// As in Unity, a RectTransform among the component types takes the place of the Transform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform);
            Host.Register(this);
            AddComponent(transformType);
            foreach (Type type in components)
            {
                if (type != transformType)
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            Host.ActivationChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component._gameObject = this;
            Serialization.InitDefaults(component);
            _components.Add(component);
            Host.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T found && !component._destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            return Find(gameObject => gameObject.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Find(gameObject => gameObject.CompareTag(tag));
        }

        private static GameObject Find(Func<GameObject, bool> match)
        {
            foreach (Transform transform in Host.Find<Transform>(false))
            {
                if (match(transform.gameObject))
                {
                    return transform.gameObject;
                }
            }
            return null;
        }
    }
}
