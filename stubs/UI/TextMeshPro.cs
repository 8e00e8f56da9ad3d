// Stand-in for TextMeshPro's TMPro.TMP_Text and TextMeshProUGUI (no TextMeshPro here): text with auto sizing on a one-line box.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// With auto sizing the mesh update picks the largest size between fontSizeMin and fontSizeMax at which
    /// the text fits on one line of <see cref="width"/>, each character taking half the font size.
    /// </summary>
    public abstract class TMP_Text : Graphic
    {
        /// <summary>Average character advance as a share of the font size.</summary>
        public const float GlyphWidth = 0.5f;

        private string m_text = "";

        /// <summary>Stand-in for the width of the label's RectTransform; 0 means no limit.</summary>
        public float width;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        /// <summary>The size drawn: with auto sizing, the one the last mesh update fitted.</summary>
        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableAutoSizing { get; set; }

        /// <summary>Lays the text out now; with auto sizing this sets fontSize to the fitted size.</summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            if (!enableAutoSizing) return;

            float fitted = fontSizeMax;
            if (width > 0f && m_text.Length > 0)
                fitted = width / (GlyphWidth * m_text.Length);

            fontSize = Math.Max(fontSizeMin, Math.Min(fontSizeMax, fitted));
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
