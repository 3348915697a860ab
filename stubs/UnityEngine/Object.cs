// Stand-in for UnityEngine.Object and ScriptableObject: the base of every engine object and asset.
// A destroyed object compares equal to null and reads as false, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        private string _name = "";

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj._destroyed;
        }

        /// <summary>
        /// Assets other than GameObjects and components are copied field by field.
        /// </summary>
        internal virtual Object CopyAsset()
        {
            return (Object)MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            Host.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Unity applies DontDestroyOnLoad only to root GameObjects or components on them, and
            // warns otherwise. This stub instead marks the root of the target's hierarchy as kept,
            // and does nothing for a target that is neither a GameObject nor a Component.
            GameObject gameObject = target as GameObject ?? (target as Component)?.gameObject;
            if (gameObject)
            {
                gameObject.transform.root.gameObject._kept = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Host.Instantiate(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Host.Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Host.Instantiate(original, parent, true, position, rotation);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectOfType<T>(false);
        }

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (T found in Host.Find<T>(includeInactive))
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>(false);
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return new List<T>(Host.Find<T>(includeInactive)).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
    }
}
