// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (Unity engine): a list of runtime
// listeners called in the order they were added; listeners are not serialized, so copies start empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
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

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        // Listeners added or removed while invoking take effect from the next call, as in Unity.
        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray()) listener();
        }
    }
}
