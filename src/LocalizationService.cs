using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Holds the texts of the current language. Localization is the language as the
    /// UnityEngine.SystemLanguage name ("English", "Italian", ...); setting it loads that language's
    /// file and stores the choice in the options, so it is kept after a restart. Until the player
    /// has chosen (the stored id is still OptionsService.DEFAULT_LOCALIZATION_ID) the default
    /// language (the device's, if offered, else English) is used and nothing is stored.
    /// Texts live in Assets/Resources/Localization/&lt;Language&gt;.txt, one "key=value" a line;
    /// blank lines and lines starting with '#' are skipped; in a value "\n" is a new line and
    /// "\\" a backslash.
    /// </summary>
    public class LocalizationService : MonoSingleton<LocalizationService>
    {
        public const string DEFAULT_LOCALIZATION = "English";

        /// <summary>
        /// The languages the language picker offers, each with its own texts file.
        /// </summary>
        private static readonly SystemLanguage[] SUPPORTED_LANGUAGES =
        {
            SystemLanguage.English, SystemLanguage.Italian, SystemLanguage.Spanish, SystemLanguage.German,
            SystemLanguage.French, SystemLanguage.Portuguese, SystemLanguage.Turkish
        };

        /// <summary>
        /// What GetTextByKey answers for a key the current language does not hold; tools look for
        /// this prefix.
        /// </summary>
        public const string ERROR_KEY_PREFIX = "[ERROR KEY";

        private static readonly string LOCALIZATION_FILES_PATH = Path.Combine("Assets", "Resources", "Localization");
        private const string LOCALIZATION_FILE_EXTENSION = ".txt";

        private string localization;
        private Dictionary<string, string> texts = new Dictionary<string, string>();
        private bool loaded;

        public string Localization
        {
            get
            {
                EnsureLoaded();
                return localization;
            }
            set
            {
                OptionsService.LocalizationId = value;
                LoadLanguage(value);
            }
        }

        protected override void Init()
        {
            EnsureLoaded();
        }

        public string GetTextByKey(string key)
        {
            EnsureLoaded();
            string text;
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return ERROR_KEY_PREFIX + " " + key + "]";
        }

        private void EnsureLoaded()
        {
            if (loaded)
            {
                return;
            }
            string storedLocalization = OptionsService.LocalizationId;
            // The stored id is empty until the player picks a language.
            LoadLanguage(storedLocalization == OptionsService.DEFAULT_LOCALIZATION_ID ? GetDefaultLocalization() : storedLocalization);
        }

        /// <summary>
        /// The device's language when the game has texts for it, else English.
        /// </summary>
        private static string GetDefaultLocalization()
        {
            foreach (SystemLanguage language in SUPPORTED_LANGUAGES)
            {
                if (language == Application.systemLanguage)
                {
                    return language.ToString();
                }
            }
            return DEFAULT_LOCALIZATION;
        }

        private void LoadLanguage(string language)
        {
            localization = language;
            texts = ReadLocalizationFile(Path.Combine(LOCALIZATION_FILES_PATH, language + LOCALIZATION_FILE_EXTENSION));
            loaded = true;
        }

        private static Dictionary<string, string> ReadLocalizationFile(string filePath)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (!File.Exists(filePath))
            {
                Debug.LogError("Localization file " + filePath + " does not exist!");
                return result;
            }

            foreach (string rawLine in File.ReadAllLines(filePath))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int separatorIndex = line.IndexOf('=');
                if (separatorIndex <= 0)
                {
                    Debug.LogError("Malformed line in " + filePath + ": " + line);
                    continue;
                }
                string key = line.Substring(0, separatorIndex).Trim();
                result[key] = Unescape(line.Substring(separatorIndex + 1));
            }
            return result;
        }

        private static string Unescape(string value)
        {
            if (value.IndexOf('\\') < 0)
            {
                return value;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    char next = value[i + 1];
                    if (next == 'n')
                    {
                        builder.Append('\n');
                        i++;
                        continue;
                    }
                    if (next == 't')
                    {
                        builder.Append('\t');
                        i++;
                        continue;
                    }
                    if (next == '\\')
                    {
                        builder.Append('\\');
                        i++;
                        continue;
                    }
                }
                builder.Append(c);
            }
            return builder.ToString();
        }
    }
}
