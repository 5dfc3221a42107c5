// Stand-in for the Unity engine (not Unity): UnityEvents, the event system flag and the UI controls, holding
// their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added at run time, and persistent ones: those a scene file holds (target and method), which
    /// Instantiate copies pointed at the cloned target.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        internal class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object argument;
            public bool hasArgument;
        }

        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Stand-in only (in Unity the editor writes these): a call as a scene's On Click list holds it.</summary>
        public void AddPersistentListener(UnityAction call) { AddCall(call, null, false); }
        /// <summary>Stand-in only: a call with a fixed argument, as a scene's event list holds it.</summary>
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) { AddCall(call, argument, true); }
        void AddCall(Delegate call, object argument, bool hasArgument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, method = call.Method, argument = argument, hasArgument = hasArgument });
        }

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach (PersistentCall c in m_PersistentCalls.ToArray())
            {
                if (!c.target) continue;
                object[] args = c.method.GetParameters().Length == 0 ? null : new[] { c.hasArgument ? c.argument : dynamicArgument };
                try { c.method.Invoke(c.target, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction l in listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> l in listeners.ToArray()) l(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem
    {
        /// <summary>
        /// This stub always holds an instance here. In Unity, current is null until an EventSystem
        /// component in the scene is enabled, and EventSystem is a component there, not a plain
        /// class.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        /// <summary>Whether the pointer is over a UI element: the host says so (StandIn.PointerOverUI).</summary>
        public bool IsPointerOverGameObject() { return StandIn.PointerOverUI; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        /// <summary>A change fires onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        /// <summary>Kept within minValue..maxValue (whole if wholeNumbers); a change fires onValueChanged.</summary>
        public float value { get { return m_Value; } set { Set(value); } }
        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = (float)Math.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>A change fires onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            // This stub only replaces null. Unity's InputField also applies its character limit,
            // line type and character validation to the text before storing it.
            set { value = value ?? ""; if (m_Text == value) return; m_Text = value; m_OnValueChanged.Invoke(value); }
        }
    }
}
