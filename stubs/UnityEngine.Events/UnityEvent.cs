// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents holding their listeners.
// A copy made by Instantiate keeps the listeners that call a method of an engine object, pointed
// at that object's copy where it was copied too, as the engine does with the listeners that a
// scene or prefab saves.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> _listeners = new List<Delegate>();

        protected void Add(Delegate listener)
        {
            _listeners.Add(listener);
        }

        protected void Call(params object[] args)
        {
            foreach (Delegate listener in _listeners.ToArray())
            {
                try
                {
                    listener.DynamicInvoke(args);
                }
                catch (TargetInvocationException exception)
                {
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }
        }

        internal UnityEventBase Copy(Func<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate listener in _listeners)
            {
                if (listener.Target == null)
                {
                    copy._listeners.Add(listener);
                }
                else if (listener.Target is Object target)
                {
                    copy._listeners.Add(Delegate.CreateDelegate(listener.GetType(), map(target), listener.Method));
                }
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void Invoke()
        {
            Call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0)
        {
            Call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            Add(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            Call(arg0, arg1);
        }
    }
}
