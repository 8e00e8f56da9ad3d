using System;
using System.Collections.Generic;
using System.IO;

namespace Core.Services.Localization
{
    /// <summary>
    /// Gives the localized strings by id. The strings are read from strings.txt beside this file,
    /// embedded in the assembly: one "id=text" a line, lines starting with # are comments.
    /// </summary>
    public class LocaleService
    {
        private const string STRINGS_RESOURCE = "Core.Services.Localization.strings.txt";

        private static LocaleService instance;

        public static LocaleService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocaleService();
                }
                return instance;
            }
        }

        /// <summary>
        /// Raised when the language changes, so localized items fetch their strings again.
        /// </summary>
        public Action onLanguageChanged;

        private Dictionary<string, string> strings = new Dictionary<string, string>();

        private LocaleService()
        {
            using (Stream stream = typeof(LocaleService).Assembly.GetManifestResourceStream(STRINGS_RESOURCE))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int separator = line.IndexOf('=');
                    if (line.StartsWith("#") || separator < 0)
                    {
                        continue;
                    }
                    strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }

        /// <summary>
        /// Returns an empty string for an unknown id.
        /// </summary>
        public string GetString(string id)
        {
            string text;
            return strings.TryGetValue(id, out text) ? text : string.Empty;
        }
    }
}
