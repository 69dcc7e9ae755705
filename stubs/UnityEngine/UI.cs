// Stand-in for the Unity engine: UI controls (UnityEngine.UI) and UnityEvent (UnityEngine.Events).
// Nothing is drawn; the host presses buttons, flips toggles, moves sliders and types text.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    // A call bound in the scene: a method of an object, by name, with an optional object argument.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName, Object argument = null)
        {
            calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        // Each bound method takes its own argument, else the event's, else none.
        protected void Call(object[] eventArgs)
        {
            foreach (PersistentCall call in calls.ToArray())
            {
                if (call.target == null)
                    continue;
                object[] args = call.argument != null ? new object[] { call.argument } : eventArgs;
                MethodInfo m = call.target.GetType().GetMethod(call.methodName, Array.ConvertAll(args, a => a.GetType()));
                if (m == null)
                {
                    args = new object[0];
                    m = call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes);
                }
                Engine.Guard(() => m.Invoke(call.target, args));
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { Call(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { Call(new object[] { arg0 }); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        // A click on the button, as the event system gives it.
        public void Press()
        {
            if (interactable && enabled && gameObject.activeInHierarchy)
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public ToggleGroup group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        [SerializeField] bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (on)
                    OnActivated();
                onValueChanged.Invoke(on);
            }
        }

        // Toggles of one group exclude each other.
        internal override void OnActivated()
        {
            if (group == null || !on || !gameObject.activeInHierarchy)
                return;
            foreach (Toggle other in group.ActiveToggles())
                if (other != this)
                    other.isOn = false;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public IEnumerable<Toggle> ActiveToggles()
        {
            var list = new List<Toggle>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && go.activeInHierarchy)
                {
                    Toggle t = go.GetComponent<Toggle>();
                    if (t != null && t.group == this && t.isOn)
                        list.Add(t);
                }
            return list;
        }

        public bool AnyTogglesOn()
        {
            return new List<Toggle>(ActiveToggles()).Count > 0;
        }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        [SerializeField] float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current)
                    return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public OnValidateInput onValidateInput;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        [SerializeField] string current = "";
        internal static InputField focused;

        public string text
        {
            get { return current; }
            set
            {
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void Select()
        {
            focused = this;
        }

        // Keys typed into the field that has the focus, else the first active one.
        public static void Type(string typed)
        {
            InputField field = focused != null && focused.gameObject.activeInHierarchy ? focused : null;
            foreach (GameObject go in Engine.objects)
                if (field == null && !go.destroyed && go.activeInHierarchy && go.GetComponent<InputField>() != null)
                    field = go.GetComponent<InputField>();
            if (field == null || !field.interactable)
                return;
            field.Select();
            foreach (char c in typed)
            {
                // Characters are only ever added at the end, so charIndex is always the current
                // text length, unlike Unity, which inserts at the caret and passes that position.
                char added = field.onValidateInput != null ? field.onValidateInput(field.text, field.text.Length, c) : c;
                if (added != '\0')
                    field.text += added;
            }
        }

        void Update()
        {
            if (focused == this && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
            {
                focused = null;
                onEndEdit.Invoke(current);
            }
        }
    }
}
