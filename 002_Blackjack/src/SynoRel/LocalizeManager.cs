/*
 * Holds the texts of the device language. The language follows Application.systemLanguage; when
 * Resources has no strings file for it (Localization/<code>, a flat JSON object of key to text),
 * English is used. A key with no text gives the key itself, so a missing entry shows on screen.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SynoRel
{
    public class LocalizeManager
    {
        private const string StringsPath = "Localization/";
        private const string DefaultLanguageCode = "en";

        private static LocalizeManager instance;

        private readonly string languageCode;
        private readonly Dictionary<string, string> texts;

        public static LocalizeManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalizeManager();
                }
                return instance;
            }
        }

        private LocalizeManager()
        {
            languageCode = LanguageUtils.GetTwoLetterISOCode(Application.systemLanguage).ToLower();
            TextAsset strings = Resources.Load<TextAsset>(StringsPath + languageCode);
            if (strings == null)
            {
                languageCode = DefaultLanguageCode;
                strings = Resources.Load<TextAsset>(StringsPath + languageCode);
            }

            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(strings.text);
        }

        public string GetLanguageCode()
        {
            return languageCode;
        }

        public string GetText(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
