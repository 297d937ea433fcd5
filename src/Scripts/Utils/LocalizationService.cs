/*
 * Looks up display texts by key in a key=value text resource, loaded on the first lookup. A null
 * or unknown key comes back as itself, and lines that are blank or start with '#' are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra
{
    public class LocalizationService : Utils.Singleton<LocalizationService>
    {
        private const string RESOURCE_PATH = "Localization";

        private Dictionary<string, string> texts;

        public string GetTextByKey(string key)
        {
            if (texts == null)
            {
                texts = LoadTexts();
            }
            string text;
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        private static Dictionary<string, string> LoadTexts()
        {
            var result = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>(RESOURCE_PATH);
            if (asset == null)
            {
                Debug.LogWarning("LocalizationService: resource '" + RESOURCE_PATH + "' not found");
                return result;
            }
            // Splitting on '\n' and trimming '\r' reads both Unix and Windows line endings.
            foreach (string rawLine in asset.text.Split('\n'))
            {
                string line = rawLine.TrimEnd('\r');
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                {
                    continue;
                }
                int separator = line.IndexOf('=');
                if (separator < 0)
                {
                    continue;
                }
                // Only the key is trimmed, so 'title = A=B' maps 'title' to ' A=B', keeping the
                // leading space and later '=' signs; a repeated key keeps its last value.
                result[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
            }
            return result;
        }
    }
}
