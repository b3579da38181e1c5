// Stand-in for Unity's UI, events and event system: the members that the scripts call, and the
// host's pointer and keyboard input delivered to the scene's objects as the event system would.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToList())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToList())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Scroll = 7,
        InitializePotentialDrag = 12,
        BeginDrag = 13
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, unlike Unity, whose event data keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerDrag;
        public Vector2 scrollDelta;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }

    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        // Runs its entries of the matching type; it takes every event type
        internal override bool OnEvent(EventTriggerType type, PointerEventData data)
        {
            foreach (Entry entry in triggers.Where(t => t.eventID == type).ToList())
            {
                entry.callback.Invoke(data);
            }
            return true;
        }
    }

    // The host's input, delivered as the engine's event system would
    public static class HostInput
    {
        // Goes to the first object, from the target up through its parents, that takes the event type
        public static void Send(GameObject target, EventTriggerType type, PointerEventData data = null)
        {
            data = data ?? new PointerEventData(EventSystem.current);
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    return;
                }
                bool handled = false;
                foreach (Component component in t.gameObject.components.ToList())
                {
                    if (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled)
                    {
                        Engine.Invoke(() => handled |= component.OnEvent(type, data));
                    }
                }
                if (handled)
                {
                    return;
                }
            }
        }

        public static void Click(GameObject target)
        {
            Send(target, EventTriggerType.PointerDown);
            Send(target, EventTriggerType.PointerUp);
            Send(target, EventTriggerType.PointerClick);
        }

        public static void Drag(Slider slider, float value)
        {
            Send(slider.gameObject, EventTriggerType.PointerDown);
            slider.value = value;
            Send(slider.gameObject, EventTriggerType.PointerUp);
        }

        // Types the text into the field and ends the edit
        public static void Type(TMP_InputField field, string text)
        {
            field.text = text;
            Engine.Invoke(() => field.onEndEdit.Invoke(text));
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        static readonly Material defaultMaterial = new Material("Default UI Material");

        /// <summary>
        /// Always returns the one shared default material here, unlike Unity, which passes the
        /// material through the object's mask and other material modifiers first.
        /// </summary>
        public virtual Material materialForRendering
        {
            get { return defaultMaterial; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        internal override bool OnEvent(EventTriggerType type, PointerEventData data)
        {
            return type <= EventTriggerType.PointerUp;
        }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }

        // A click invokes onClick only while the button is interactable
        internal override bool OnEvent(EventTriggerType type, PointerEventData data)
        {
            if (type == EventTriggerType.PointerClick && interactable)
            {
                onClick.Invoke();
            }
            return type <= EventTriggerType.PointerClick;
        }
    }

    /// <summary>
    /// Takes only pointer enter, exit, down and up here, so drag events go on to a parent. Its
    /// value is a plain field with no range clamp and no onValueChanged. Unity's Slider instead
    /// takes drags, clamps its value to its range and raises onValueChanged whenever the value
    /// changes.
    /// </summary>
    public class Slider : Selectable
    {
        public float value;

        public void SetValueWithoutNotify(float input)
        {
            value = input;
        }
    }

    // Plain stand-in: a scroll moves the normalized position by the scroll delta
    public class ScrollRect : MonoBehaviour
    {
        public Vector2 normalizedPosition;

        public void OnScroll(PointerEventData data)
        {
            normalizedPosition = normalizedPosition + data.scrollDelta;
            normalizedPosition.x = System.Math.Clamp(normalizedPosition.x, 0, 1);
            normalizedPosition.y = System.Math.Clamp(normalizedPosition.y, 0, 1);
        }

        // The drag is taken; the stand-in has no inertia or content to move
        public void OnInitializePotentialDrag(PointerEventData data)
        {
        }

        public void OnBeginDrag(PointerEventData data)
        {
        }

        internal override bool OnEvent(EventTriggerType type, PointerEventData data)
        {
            if (type == EventTriggerType.Scroll)
            {
                OnScroll(data);
            }
            else if (type == EventTriggerType.InitializePotentialDrag)
            {
                OnInitializePotentialDrag(data);
            }
            else if (type == EventTriggerType.BeginDrag)
            {
                OnBeginDrag(data);
            }
            return type >= EventTriggerType.Scroll;
        }
    }
}
