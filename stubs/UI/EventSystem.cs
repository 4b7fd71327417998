// Stands in for Unity: UIBehaviour, EventSystem (current + selection, which sends the deselect and
// select events) and BaseInputModule.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        // Like Unity, current is the first enabled EventSystem still enabled.
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        private GameObject m_CurrentSelected;

        static EventSystem()
        {
            Engine.ResetDone += () => s_EventSystems.Clear();
        }

        public static EventSystem current
        {
            get => s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            set
            {
                int index = s_EventSystems.IndexOf(value);
                if (index > 0)
                {
                    s_EventSystems.RemoveAt(index);
                    s_EventSystems.Insert(0, value);
                }
                else if (index < 0)
                {
                    Debug.LogError("Failed setting EventSystem.current to unknown EventSystem " + value);
                }
            }
        }

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        private void OnEnable()
        {
            s_EventSystems.Add(this);
        }

        private void OnDisable()
        {
            s_EventSystems.Remove(this);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Unlike Unity, a call made from inside a select or deselect callback is not refused.
            if (selected == m_CurrentSelected)
            {
                return;
            }
            var eventData = new BaseEventData(this);
            // Only EventTrigger components get these events here; Unity sends them to every select
            // or deselect handler component.
            foreach (EventTrigger trigger in Handlers(m_CurrentSelected))
            {
                trigger.OnDeselect(eventData);
            }
            m_CurrentSelected = selected;
            foreach (EventTrigger trigger in Handlers(selected))
            {
                trigger.OnSelect(eventData);
            }
        }

        // Like Unity's ExecuteEvents, only the object's active and enabled handlers get the event.
        private static IEnumerable<EventTrigger> Handlers(GameObject target)
        {
            return target == null ? new EventTrigger[0] : target.GetComponents<EventTrigger>().Where(t => t.isActiveAndEnabled);
        }
    }
}
