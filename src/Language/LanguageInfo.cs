/*
 * Reads one language's key=value lines from a Resources text asset into a dictionary and answers
 * lookups with a fallback supplied by the caller. A missing asset logs an error and leaves the
 * table empty, so every lookup returns its default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Language
{
    // 一种语言的字符串表，读取 Resources/Language/<name>.txt 的 key=value 行
    public class LanguageInfo
    {
        private Dictionary<string, string> m_strings = new Dictionary<string, string>();

        public LanguageInfo(string name)
        {
            TextAsset asset = Resources.Load<TextAsset>("Language/" + name);
            if (asset == null) {
                Debug.LogError("LanguageInfo not found: " + name);
                return;
            }
            foreach (string raw in asset.text.Split('\n')) {
                string line = raw.Trim();
                int pos = line.IndexOf('=');
                // 空行、注释行和没有=的行跳过
                if (line.StartsWith("#") || pos <= 0) {
                    continue;
                }
                // Splits at the first =, so a=b=c gives the value b=c; a repeated key keeps its
                // last value, and a written \n becomes a line break.
                m_strings[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim().Replace("\\n", "\n");
            }
        }

        public string GetString(string key, string defaultValue)
        {
            string value;
            // A null key returns the default without reaching the dictionary, which would throw on
            // it.
            if (key != null && m_strings.TryGetValue(key, out value)) {
                return value;
            }
            return defaultValue;
        }
    }
}
