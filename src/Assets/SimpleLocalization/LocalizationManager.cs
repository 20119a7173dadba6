using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Assets.SimpleLocalization {
    /// <summary>
    /// Localization table read from the CSV files in Resources/Localization. The first row of a file
    /// is `Key,English[,OtherLanguage...]` and every later row holds one key and its texts. The
    /// files are read once, on the first lookup.
    /// </summary>
    public static class LocalizationManager {
        /// <summary>
        /// Raised every time Language is set, so LocalizedText and LocalizedDropdown can refresh.
        /// </summary>
        public static event Action LocalizationChanged;

        private static string _language = "English";

        // Language name -> (key -> text).
        private static Dictionary<string, Dictionary<string, string>> _dictionary;

        public static string Language {
            get { return _language; }
            set {
                _language = value;

                if (LocalizationChanged != null)
                    LocalizationChanged();
            }
        }

        /// <summary>
        /// Returns the text of key in the current language. An unknown key, or a language with no
        /// column, gives the key itself, so inspector texts that are not keys show as they are.
        /// </summary>
        public static string Localize(string key) {
            if (key == null)
                return string.Empty;

            Read();

            Dictionary<string, string> texts;
            string text;

            if (_dictionary.TryGetValue(_language ?? string.Empty, out texts) && texts.TryGetValue(key, out text))
                return text;

            return key;
        }

        /// <summary>
        /// Localizes key, then fills its {0}, {1}... placeholders with args.
        /// </summary>
        public static string Localize(string key, params object[] args) {
            return string.Format(CultureInfo.InvariantCulture, Localize(key), args);
        }

        /// <summary>
        /// Reads every CSV once. Later files override earlier ones for the same key.
        /// </summary>
        private static void Read() {
            if (_dictionary != null)
                return;

            var dictionary = new Dictionary<string, Dictionary<string, string>>();
            var textAssets = Resources.LoadAll<TextAsset>("Localization");

            if (textAssets != null) {
                foreach (var textAsset in textAssets) {
                    if (textAsset != null)
                        ReadCsv(textAsset.text, dictionary);
                }
            }

            _dictionary = dictionary;
        }

        private static void ReadCsv(string csv, Dictionary<string, Dictionary<string, string>> dictionary) {
            var rows = ParseCsv(csv ?? string.Empty);

            if (rows.Count == 0)
                return;

            // Header row: Key, then one column per language.
            var languages = rows[0];

            for (int i = 1; i < languages.Count; i++) {
                languages[i] = languages[i].Trim();

                if (languages[i].Length > 0 && !dictionary.ContainsKey(languages[i]))
                    dictionary[languages[i]] = new Dictionary<string, string>();
            }

            for (int r = 1; r < rows.Count; r++) {
                var row = rows[r];
                var key = row[0].Trim();

                if (key.Length == 0)
                    continue;

                for (int i = 1; i < languages.Count && i < row.Count; i++) {
                    if (languages[i].Length > 0)
                        dictionary[languages[i]][key] = row[i];
                }
            }
        }

        /// <summary>
        /// Splits CSV text into rows of fields. A quoted field may hold commas, line breaks and ""
        /// for a quote. Blank lines are skipped.
        /// </summary>
        private static List<List<string>> ParseCsv(string csv) {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            bool rowHasContent = false;

            for (int i = 0; i < csv.Length; i++) {
                char c = csv[i];

                if (quoted) {
                    if (c == '"') {
                        if (i + 1 < csv.Length && csv[i + 1] == '"') {
                            field.Append('"');
                            i++;
                        }
                        else {
                            quoted = false;
                        }
                    }
                    else {
                        field.Append(c);
                    }
                }
                else if (c == '"') {
                    quoted = true;
                    rowHasContent = true;
                }
                else if (c == ',') {
                    row.Add(field.ToString());
                    field.Length = 0;
                    rowHasContent = true;
                }
                else if (c == '\r' || c == '\n') {
                    if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
                        i++;

                    if (rowHasContent || field.Length > 0) {
                        row.Add(field.ToString());
                        rows.Add(row);
                    }

                    row = new List<string>();
                    field.Length = 0;
                    rowHasContent = false;
                }
                else if (c == '\uFEFF' && i == 0) {
                    // Byte order mark at the start of the file.
                }
                else {
                    field.Append(c);
                }
            }

            if (rowHasContent || field.Length > 0) {
                row.Add(field.ToString());
                rows.Add(row);
            }

            return rows;
        }
    }
}
