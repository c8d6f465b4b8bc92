// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, Slider, InputField): plain state and working events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour
    {
        /// <summary>What a tap reaches: enabled and active in the hierarchy.</summary>
        internal bool CanBeUsed { get { return IsRunning; } }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent onClickValue = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return onClickValue; } }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool isOnValue = true;
        ToggleEvent onValueChangedValue = new ToggleEvent();
        public ToggleEvent onValueChanged { get { return onValueChangedValue; } }

        /// <summary>Setting a new value sends onValueChanged, as in Unity.</summary>
        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                if (isOnValue == value) return;
                isOnValue = value;
                onValueChangedValue.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float minValueField;
        float maxValueField = 1f;
        float valueField;
        SliderEvent onValueChangedValue = new SliderEvent();
        public SliderEvent onValueChanged { get { return onValueChangedValue; } }

        public float minValue { get { return minValueField; } set { if (minValueField == value) return; minValueField = value; Set(valueField); } }
        public float maxValue { get { return maxValueField; } set { if (maxValueField == value) return; maxValueField = value; Set(valueField); } }

        /// <summary>Clamped to minValue..maxValue; a change sends onValueChanged.</summary>
        public float value
        {
            get { return valueField; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(minValueField, maxValueField), Mathf.Max(minValueField, maxValueField));
            if (valueField == v) return;
            valueField = v;
            onValueChangedValue.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        string textValue = "";
        OnChangeEvent onValueChangedValue = new OnChangeEvent();
        SubmitEvent onEndEditValue = new SubmitEvent();
        public OnChangeEvent onValueChanged { get { return onValueChangedValue; } }
        public SubmitEvent onEndEdit { get { return onEndEditValue; } }

        /// <summary>Setting a new text sends onValueChanged, as in Unity.</summary>
        public string text
        {
            get { return textValue; }
            set
            {
                string v = value ?? "";
                if (v == textValue) return;
                textValue = v.Replace("\0", "").Replace("\n", "").Replace("\t", "");
                onValueChangedValue.Invoke(textValue);
            }
        }
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>A tap on a button: invokes onClick if it is enabled and active; says whether it did.</summary>
        public static bool Click(UI.Button button)
        {
            if (button == null || !button.CanBeUsed) return false;
            button.onClick.Invoke();
            return true;
        }
        /// <summary>A tap on a toggle: flips isOn (sending onValueChanged) if it is enabled and active.</summary>
        public static bool Click(UI.Toggle toggle)
        {
            if (toggle == null || !toggle.CanBeUsed) return false;
            toggle.isOn = !toggle.isOn;
            return true;
        }
        /// <summary>Typing into an input field and leaving it: sets the text, then sends onEndEdit with it.</summary>
        public static bool EndEdit(UI.InputField field, string text)
        {
            if (field == null || !field.CanBeUsed) return false;
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }
        /// <summary>Dragging a slider: sets its value (sending onValueChanged) if it is enabled and active.</summary>
        public static bool Drag(UI.Slider slider, float value)
        {
            if (slider == null || !slider.CanBeUsed) return false;
            slider.value = value;
            return true;
        }
    }
}
