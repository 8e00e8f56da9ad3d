// Stand-in for Unity's UnityEngine.UI (no Unity here): Graphic, Text, Image and Button as plain components.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Something drawn on the canvas, tinted by <see cref="color"/>; hidden while disabled.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>onClick holds what a press calls; the host presses a button with onClick.Invoke().</summary>
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
