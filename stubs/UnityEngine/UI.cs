// Stand-in for Unity's UI packages: UnityEngine.Events (UnityEvent), UnityEngine.UI (Button,
// Slider, Image), UnityEngine.EventSystems (EventSystem with its selection, EventTrigger whose
// Select entries fire when their object is selected) and TMPro (TextMeshProUGUI). Only the
// members the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
        /// <summary>
        /// The value is clamped as in Unity, but it is not rounded for whole numbers and no change
        /// event fires.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); } }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { Select = 9 }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable() { current = this; }

        /// <summary>Selects the object and fires its EventTrigger's Select entries.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            // Unlike Unity, selecting a new object sends no deselect to the one before it, and
            // only EventTrigger Select entries run, not other select handlers.
            if (currentSelectedGameObject == selected) return;
            currentSelectedGameObject = selected;
            EventTrigger trigger = selected == null ? null : selected.GetComponent<EventTrigger>();
            if (trigger == null) return;
            foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
            {
                if (entry.eventID == EventTriggerType.Select) entry.callback.Invoke(new BaseEventData(this));
            }
        }
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
