/*
 * Looks up a string by its id from LocaleService, passes it through the optional values and
 * format, and writes it to the TMP_Text on the same object, applying it again whenever the
 * language changes. It can also keep a group of linked items at one shared maximum font size. To
 * do that it records each member's original fontSizeMax, and a coroutine later restores those
 * sizes, measures the size each text settles at, and caps every member at the smallest. InitItem
 * must run before any text is set or sizes are recorded, because both need the text component.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using TMPro;

namespace Core.Services.Localization
{
    /// <summary>
    /// An item that is localized.
    /// </summary>
    [DisallowMultipleComponent]
    public class LocalizedItem : MonoBehaviour
    {
        /// <summary>
        /// The locale ID that is searched for
        /// </summary>
        public string stringId = string.Empty;

        /// <summary>
        /// The text or textmeshpro text component
        /// </summary>
        private TMP_Text textField;

        /// <summary>
        /// When non-empty, the localized text (after values are applied) becomes argument {0}:
        /// format "Time: {0}" with text "5s" gives "Time: 5s".
        /// </summary>
        public string format = string.Empty;
        /// <summary>
        /// Substituted into the localized string's own placeholders, before format is applied.
        /// </summary>
        public string[] values;

        [Space]
        public List<LocalizedItem> linkedFontSizeItems;
        /// <summary>
        /// Maps each group member, including this item, to the fontSizeMax it had when recorded, so
        /// shrinking can always start from the original sizes.
        /// </summary>
        private Dictionary<LocalizedItem, float> defaultLinkedSizes;

        protected void Awake()
        {
            // Must precede ApplyLocalizedString, since SetString writes only when a text component
            // was found.
            InitItem();
            ApplyLocalizedString();
        }

        private void OnLanguageChanged()
        {
            ApplyLocalizedString();
        }

        protected virtual void InitItem()
        {
            if (textField == null)
            {
                textField = GetComponent<TMP_Text>();
            }
        }

        protected void Start()
        {
            if (linkedFontSizeItems != null && linkedFontSizeItems.Count > 0)
            {
                defaultLinkedSizes = new Dictionary<LocalizedItem, float>();
                if (textField != null) defaultLinkedSizes.Add(this, textField.fontSizeMax);

                foreach (LocalizedItem item in linkedFontSizeItems)
                {
                    if (item != null && item.textField != null)
                    {
                        defaultLinkedSizes.Add(item, item.textField.fontSizeMax);
                    }
                }
                StartCoroutine(CheckLinkedItems());
            }
        }

        protected void OnEnable()
        {
            // Removing first keeps a single subscription when the component is enabled repeatedly;
            // removing an absent handler does nothing.
            LocaleService.Instance.onLanguageChanged -= OnLanguageChanged;
            LocaleService.Instance.onLanguageChanged += OnLanguageChanged;

            if (linkedFontSizeItems != null && linkedFontSizeItems.Count > 0)
            {
                // Same recording as in Start; whichever runs later replaces the dictionary.
                defaultLinkedSizes = new Dictionary<LocalizedItem, float>();
                if (textField != null) defaultLinkedSizes.Add(this, textField.fontSizeMax);

                foreach (LocalizedItem item in linkedFontSizeItems)
                {
                    if (item != null && item.textField != null)
                    {
                        defaultLinkedSizes.Add(item, item.textField.fontSizeMax);
                    }
                }

                StartCoroutine(CheckLinkedItems());
            }

            ApplyLocalizedString();
        }

        protected void OnDestroy()
        {
            LocaleService.Instance.onLanguageChanged -= OnLanguageChanged;
        }

        [ContextMenu("Update Linked Size")]
        public void UpdateLinkedSizeItems()
        {
            // Coroutines cannot be started on an inactive GameObject, so the request is skipped
            // then.
            if(gameObject.activeInHierarchy)
            {
                StartCoroutine(CheckLinkedItems());
            }
        }

        public void ApplyLocalizedString()
        {
            if (!string.IsNullOrEmpty(stringId))
            {
                var text = LocaleService.Instance.GetString(stringId);

                // An empty stringId leaves the text untouched, while a missing or empty
                // translation shows "[localize this]".
                SetString(!string.IsNullOrEmpty(text) ? text : "[localize this]");
            }
        }

        /// <summary>
        /// Sets the string that should be displayed.
        /// </summary>
        /// <param name="text">The text that should be displayed.</param>
        protected virtual void SetString(string text)
        {
            if (textField != null)
            {
                textField.text = ApplyFormat(text);
            }

            if(defaultLinkedSizes != null && gameObject.activeInHierarchy)
            {
                StartCoroutine(CheckLinkedItems());
            }
        }

        protected string ApplyFormat(string text)
        {
            if (!string.IsNullOrEmpty(format))
            {
                return string.Format(format, ApplyValues(text));
            }
            return ApplyValues(text);
        }

        protected string ApplyValues(string text)
        {
            if (values == null || values.Length == 0)
            {
                return text;
            }

            // Text "{0} of {1}" with values ["3","5"] gives "3 of 5".
            return string.Format(text, values);

        }

        protected virtual IEnumerator CheckLinkedItems()
        {
            // Waits one frame, so text set this frame on any group member is in place before sizes
            // are measured.
            yield return null;
            if (linkedFontSizeItems != null)
            {
                // Restores every original maximum and regenerates, so each fontSize reflects its
                // own limit again and not an earlier shared cap.
                foreach (var item in defaultLinkedSizes)
                {
                    item.Key.textField.fontSizeMax = item.Value;
                    item.Key.textField.ForceMeshUpdate();
                }

                // Sizes 36, 30 and 28 give a minimum of 28, which becomes every member's maximum.
                var minSize = float.MaxValue;

                foreach (var item in defaultLinkedSizes)
                {
                    if (minSize > item.Key.textField.fontSize)
                    {
                        minSize = item.Key.textField.fontSize;
                    }
                }

                foreach (var item in defaultLinkedSizes)
                {
                    item.Key.textField.fontSizeMax = minSize;
                    item.Key.textField.ForceMeshUpdate();
                }
            }
        }
    }
}
