// Stand-in for UnityEngine.EventSystems.EventTrigger (Unity engine): the pointer events that reach its
// object call the entries set for them in the scene, each with the event's data.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerClick = 4,
        Drag = 5,
    }

    /// <summary>
    /// This stub handles only click and drag, so enter, exit, down, up, drop and other events never
    /// reach its entries, unlike Unity's, which handles them all.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_Delegates; }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in m_Delegates)
            {
                if (entry.eventID == id) entry.callback.Invoke(eventData);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerClick, eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Execute(EventTriggerType.Drag, eventData);
        }
    }
}
