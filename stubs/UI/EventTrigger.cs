// Stands in for Unity: BaseEventData and EventTrigger, which calls its entries' callbacks for the
// select, deselect and pointer-down events that the EventSystem and the pointer send it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public enum EventTriggerType { PointerDown, Select, Deselect }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; } = new List<Entry>();

        public void OnPointerDown(BaseEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public void OnSelect(BaseEventData eventData) { Execute(EventTriggerType.Select, eventData); }
        public void OnDeselect(BaseEventData eventData) { Execute(EventTriggerType.Deselect, eventData); }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers)
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}
