// Unity engine stand-in (plain, not the real engine): UnityEngine.EventSystems handler
// interfaces, event data and EventTrigger. Host.Click / Host.Drag dispatch the events.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }

    public enum EventTriggerType
    {
        PointerDown, PointerUp
    }

    /// <summary>
    /// Handles only pointer down and up here; Unity's EventTrigger also handles click, drag, scroll
    /// and its other event types.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        // Entries added at run time belong to this trigger only (Instantiate does not copy them).
        static readonly ConditionalWeakTable<EventTrigger, List<Entry>> lists = new ConditionalWeakTable<EventTrigger, List<Entry>>();

        /// <summary>
        /// Has no setter here, unlike Unity's triggers property, which can also be assigned.
        /// </summary>
        public List<Entry> triggers
        {
            get { return lists.GetValue(this, t => new List<Entry>()); }
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry e in triggers.ToArray())
            {
                if (e.eventID == id && e.callback != null)
                {
                    e.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerDown, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            Execute(EventTriggerType.PointerUp, eventData);
        }
    }
}
