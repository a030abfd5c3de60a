// Stand-in for UnityEngine.Events (Unity engine): a UnityEvent makes the calls that a scene or prefab file
// set on it (its persistent calls: a scene object's method, with a fixed argument or the event's), then its
// runtime listeners in the order they were added. Copies keep the persistent calls, their target re-pointed
// into the copy as any serialized reference is; runtime listeners are not serialized, so copies start without.
// UnityEditor.Events.UnityEventTools is the editor's way to set persistent calls, as a scene file would.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public object[] arguments;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Delegate call, object[] arguments)
        {
            if (!(call.Target is Object target)) throw new ArgumentException("A persistent call is a method of a scene object.");
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = call.Method.Name, arguments = arguments });
        }

        // A call whose target is gone is skipped, as in Unity.
        protected void InvokePersistentCalls(object[] eventArguments)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (!call.target) continue;
                var arguments = call.arguments ?? eventArguments;
                var method = Array.Find(call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public), m => m.Name == call.methodName && m.GetParameters().Length == arguments.Length);
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        // Listeners added or removed while invoking take effect from the next call, as in Unity.
        public void Invoke()
        {
            InvokePersistentCalls(new object[0]);
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }

    /// <summary>An event with one argument, passed to each listener (EventTrigger's TriggerEvent is one).</summary>
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(new object[] { arg0 });
            foreach (var listener in _listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall(call, null);
        }

        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            unityEvent.AddPersistentCall(call, null);
        }

        public static void AddStringPersistentListener(UnityEventBase unityEvent, UnityAction<string> call, string argument)
        {
            unityEvent.AddPersistentCall(call, new object[] { argument });
        }
    }
}
