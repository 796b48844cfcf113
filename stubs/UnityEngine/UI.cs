// Stand-in for the Unity engine's UI (not Unity itself): events, pointer events and the UI components, with the
// behaviour the game's scripts expect. Layout is computed only where the scripts read it (preferredHeight).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A call wired in the editor: kept through Instantiate, and pointed at the copy's object.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public string argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] protected List<Delegate> listeners = new List<Delegate>();

        /// <summary>The editor's wiring, which the host does in Unity's place.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, argument = Convert.ToString(argument, CultureInfo.InvariantCulture) });
        }

        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>The persistent calls, which Unity makes before the runtime listeners.</summary>
        protected void CallPersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null) continue;
                MethodInfo method = Engine.FindMethod(call.target.GetType(), call.methodName, call.hasArgument || eventArgs.Length > 0 ? 1 : 0)
                    ?? Engine.FindMethod(call.target.GetType(), call.methodName, 0);
                if (method == null) continue;
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? new object[0]
                    : call.hasArgument ? new[] { Parse(call.argument, parameters[0].ParameterType) } : eventArgs;
                try
                {
                    method.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static object Parse(string value, Type type)
        {
            return type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke()
        {
            CallPersistent(new object[0]);
            foreach (UnityAction listener in listeners.ToArray()) listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0)
        {
            CallPersistent(new object[] { arg0 });
            foreach (UnityAction<T0> listener in listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        /// <summary>
        /// Does nothing here, unlike Unity, where it runs the pending layout and canvas updates.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here, unlike Unity, where it recomputes the layout under layoutRoot at
        /// once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = string.Empty;
        public int fontSize = 14;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

        /// <summary>One line height (the font size) per line of text.</summary>
        public float preferredHeight { get { return m_Text.Length == 0 ? 0 : (m_Text.Count(c => c == '\n') + 1) * fontSize; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click from any button counts here, unlike Unity, whose Button ignores all but the
            // left button.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour { }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;

        /// <summary>Raises onValueChanged only when the value changes; turning one on turns its group's others off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null)
                {
                    foreach (Toggle other in FindObjectsOfType<Toggle>()) if (other != this && other.group == group) other.isOn = false;
                }
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click from any button counts here, unlike Unity, whose Toggle ignores all but the
            // left button.
            if (!IsActive() || !IsInteractable()) return;
            if (isOn && group != null) return;
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        static InputField focused;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        [SerializeField] string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>One field has the focus at a time.</summary>
        public void ActivateInputField() { focused = this; }
        public bool isFocused { get { return focused == this && IsActive(); } }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0, 1);

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                m_NormalizedPosition = value;
                RectTransform view = viewport != null ? viewport : (RectTransform)transform;
                if (content != null)
                {
                    // The content's top edge sits at the viewport's top when at 1, and its hidden part above it at 0.
                    float hidden = Mathf.Max(0, content.rect.height - view.rect.height);
                    // Only the vertical position is applied here, so the stored x moves nothing,
                    // unlike Unity, which also scrolls horizontally.
                    Vector3 p = content.localPosition;
                    p.y = view.rect.yMax + hidden * (1 - value.y) - (1 - content.pivot.y) * content.rect.height;
                    content.localPosition = p;
                }
                // Raised at once on every set, even when nothing moves, unlike Unity, which raises
                // it from its late update after the content has moved.
                onValueChanged.Invoke(value);
            }
        }

        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }
        /// <summary>
        /// Does nothing here, unlike Unity, where it updates the scroll bounds and bars during
        /// layout.
        /// </summary>
        public void Rebuild(CanvasUpdate executing) { }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    /// <summary>preferredHeight is laid out from the active children: a nested layout's preferred height, a text's, or
    /// the child's rect height.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;

        public float preferredHeight { get { return padding.top + padding.bottom + Arrange(ChildHeights().ToList()); } }

        protected abstract float Arrange(List<float> heights);

        IEnumerable<float> ChildHeights()
        {
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                LayoutGroup layout = child.GetComponent<LayoutGroup>();
                Text text = child.GetComponent<Text>();
                var rect = child as RectTransform;
                yield return layout != null ? layout.preferredHeight : text != null ? text.preferredHeight : rect != null ? rect.rect.height : 0;
            }
        }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        protected override float Arrange(List<float> heights) { return heights.Sum(); }
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        protected override float Arrange(List<float> heights) { return heights.Count == 0 ? 0 : heights.Max(); }
    }
}
