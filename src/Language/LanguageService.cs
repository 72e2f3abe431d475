/*
 * Holds the current LanguageInfo in a lazily made singleton and resolves keys through it, giving
 * the caller's default when no language is set or the key is missing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Language
{
    // 多语言服务，单例
    public class LanguageService
    {
        private static LanguageService m_instance = null;
        private LanguageInfo m_language = null;

        public static LanguageService Instance {
            get {
                if (m_instance == null) {
                    m_instance = new LanguageService();
                }
                return m_instance;
            }
        }

        // 当前语言，设置后所有文本从该语言表取
        public LanguageInfo Language {
            get { return m_language; }
            set { m_language = value; }
        }

        public string GetStringByKey(string key, string defaultValue)
        {
            if (m_language == null) {
                return defaultValue;
            }
            return m_language.GetString(key, defaultValue);
        }

        // 把格式化后的文本放进transform上的Text，找不到的key显示key本身
        public void UpdateText(Transform textTrans, string key, object[] args)
        {
            Text text = textTrans.GetComponent<Text>();
            if (text == null) {
                Debug.LogError("LanguageService.UpdateText no Text on " + textTrans.name);
                return;
            }
            // The key serves as its own default, then args fill {0}-style slots: a value "Lives:
            // {0}" with args {3} shows "Lives: 3", and an unknown key shows the key itself.
            text.text = string.Format(GetStringByKey(key, key), args);
        }
    }
}
