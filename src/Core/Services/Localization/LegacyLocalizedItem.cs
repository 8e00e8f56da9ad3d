using UnityEngine;
using UnityEngine.UI;

namespace Core.Services.Localization
{
    /// <summary>
    /// An item that is localized for the legacy UI.
    /// </summary>
    public class LegacyLocalizedItem : LocalizedItem
    {
        /// <summary>
        /// The text or textmeshpro text component
        /// </summary>
        private Text textField;

        /// <summary>
        /// Replaces the TMP lookup with the legacy Text component, so the base textField stays
        /// null.
        /// </summary>
        protected override void InitItem()
        {
            if (textField == null)
            {
                textField = GetComponent<Text>();
            }
        }

        /// <summary>
        /// Replaces the base version, so no linked font size check runs here.
        /// </summary>
        protected override void SetString(string text)
        {
            if (textField != null)
            {
                textField.text = ApplyFormat(text);
            }
        }
    }
}
