// Stand-in for Unity's UI and immediate-mode GUI (UnityEngine.UI, UnityEngine.Events, GUILayout):
// the widgets keep their text or value; setting it fires onValueChanged, as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners)
            {
                try { listener(arg0); }
                catch (Exception e) { Engine.Fail(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture { get; set; }
    }

    public class InputField : MonoBehaviour
    {
        string value = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        public string text
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            // Unlike Unity's Slider, which clamps a set value to minValue and maxValue (0 to 1 by
            // default) and rounds it when wholeNumbers is on, this stub stores any float as given.
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        /// <summary>The field's text with what was typed this frame added.</summary>
        public static string TextField(string text, params GUILayoutOption[] options) => text + Input.inputString;
    }
}
