// Stand-in for Unity's uGUI and TextMesh Pro: values only; the engine prints what changes.

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Slider : MonoBehaviour
    {
        float current;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        /// <summary>
        /// Unlike uGUI, setting value fires no onValueChanged event.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36;

        public float alpha
        {
            get => color.a;
            set { var c = color; c.a = value; color = c; }
        }
    }
}
