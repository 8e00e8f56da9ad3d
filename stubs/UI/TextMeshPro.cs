// Stand-in for TextMeshPro's TMPro.TMP_Text and TextMeshProUGUI (no TextMeshPro here): text and font sizes; auto sizing is never switched on here.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        private string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public float fontSize { get; set; } = 36f;
        public float fontSizeMax { get; set; } = 72f;

        /// <summary>Lays the text out now; without auto sizing the font size stays as set.</summary>
        public virtual void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
