// Stand-in for the engine's UI widgets (UnityEngine.UI), not the engine itself: only the members
// that the game scripts and the start call.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; } = new SliderEvent();

        /// <summary>
        /// Clamped to the range; a different value invokes onValueChanged.
        /// </summary>
        public float value
        {
            get => current;
            set
            {
                float clamped = value < minValue ? minValue : value > maxValue ? maxValue : value;
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(clamped);
            }
        }

        public class SliderEvent : UnityEvent<float> { }
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class Dropdown : Behaviour
    {
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        public int value { get; set; }

        public class OptionData
        {
            public OptionData(string text) => this.text = text;
            public string text { get; set; }
        }
    }
}
