/*
 * Turns Unity's SystemLanguage into an upper-case two-letter code and checks codes against a short
 * list of supported languages. The static constructor sets the fallback code to en and the
 * supported list to en, pt and es before either method runs. The two methods chain:
 * GetTwoLetterISOCode(SystemLanguage.Portuguese) gives PT, and IsSupportedLanguage lower-cases it
 * to pt, which is in the list.
 */
using System;
using System.Collections.Generic;

public static class LanguageUtils
{
    /// <summary>
    /// Public and writable, so changing it changes what GetTwoLetterISOCode returns for languages
    /// without a case below. It starts as lower-case en.
    /// </summary>
    public static string defaultLanguage;
    /// <summary>
    /// Holds lower-case codes only, which is why IsSupportedLanguage lower-cases its input.
    /// </summary>
    private static List<string> supportedLanguages;

    public static bool IsSupportedLanguage(string lang)
    {
        // ToLower makes the check ignore case, so EN and en both match. A null lang throws before
        // the lookup.
        return supportedLanguages.Contains(lang.ToLower());
    }

    public static string GetTwoLetterISOCode(UnityEngine.SystemLanguage lang)
    {
        // Starts from defaultLanguage, so an enum value with no case, such as ChineseSimplified or
        // ChineseTraditional, returns that value, which is lower case unlike the codes below.
        string twoLetterISOCodeLang = defaultLanguage;

        // Callers receive these exact strings, including IW for Hebrew, IN for Indonesian, BY for
        // Belarusian and SH for SerboCroatian. Any code compared against them must use the same
        // spelling.
        switch (lang)
        {
            case UnityEngine.SystemLanguage.Afrikaans:
                twoLetterISOCodeLang = "AF";
                break;
            case UnityEngine.SystemLanguage.Arabic:
                twoLetterISOCodeLang = "AR";
                break;
            case UnityEngine.SystemLanguage.Basque:
                twoLetterISOCodeLang = "EU";
                break;
            case UnityEngine.SystemLanguage.Belarusian:
                twoLetterISOCodeLang = "BY";
                break;
            case UnityEngine.SystemLanguage.Bulgarian:
                twoLetterISOCodeLang = "BG";
                break;
            case UnityEngine.SystemLanguage.Catalan:
                twoLetterISOCodeLang = "CA";
                break;
            case UnityEngine.SystemLanguage.Chinese:
                twoLetterISOCodeLang = "ZH";
                break;
            case UnityEngine.SystemLanguage.Czech:
                twoLetterISOCodeLang = "CS";
                break;
            case UnityEngine.SystemLanguage.Danish:
                twoLetterISOCodeLang = "DA";
                break;
            case UnityEngine.SystemLanguage.Dutch:
                twoLetterISOCodeLang = "NL";
                break;
            case UnityEngine.SystemLanguage.English:
                twoLetterISOCodeLang = "EN";
                break;
            case UnityEngine.SystemLanguage.Estonian:
                twoLetterISOCodeLang = "ET";
                break;
            case UnityEngine.SystemLanguage.Faroese:
                twoLetterISOCodeLang = "FO";
                break;
            case UnityEngine.SystemLanguage.Finnish:
                twoLetterISOCodeLang = "FI";
                break;
            case UnityEngine.SystemLanguage.French:
                twoLetterISOCodeLang = "FR";
                break;
            case UnityEngine.SystemLanguage.German:
                twoLetterISOCodeLang = "DE";
                break;
            case UnityEngine.SystemLanguage.Greek:
                twoLetterISOCodeLang = "EL";
                break;
            case UnityEngine.SystemLanguage.Hebrew:
                twoLetterISOCodeLang = "IW";
                break;
            case UnityEngine.SystemLanguage.Hungarian:
                twoLetterISOCodeLang = "HU";
                break;
            case UnityEngine.SystemLanguage.Icelandic:
                twoLetterISOCodeLang = "IS";
                break;
            case UnityEngine.SystemLanguage.Indonesian:
                twoLetterISOCodeLang = "IN";
                break;
            case UnityEngine.SystemLanguage.Italian:
                twoLetterISOCodeLang = "IT";
                break;
            case UnityEngine.SystemLanguage.Japanese:
                twoLetterISOCodeLang = "JA";
                break;
            case UnityEngine.SystemLanguage.Korean:
                twoLetterISOCodeLang = "KO";
                break;
            case UnityEngine.SystemLanguage.Latvian:
                twoLetterISOCodeLang = "LV";
                break;
            case UnityEngine.SystemLanguage.Lithuanian:
                twoLetterISOCodeLang = "LT";
                break;
            case UnityEngine.SystemLanguage.Norwegian:
                twoLetterISOCodeLang = "NO";
                break;
            case UnityEngine.SystemLanguage.Polish:
                twoLetterISOCodeLang = "PL";
                break;
            // With the list as built, Portuguese, Spanish and English are the only results that
            // pass IsSupportedLanguage once lower-cased.
            case UnityEngine.SystemLanguage.Portuguese:
                twoLetterISOCodeLang = "PT";
                break;
            case UnityEngine.SystemLanguage.Romanian:
                twoLetterISOCodeLang = "RO";
                break;
            case UnityEngine.SystemLanguage.Russian:
                twoLetterISOCodeLang = "RU";
                break;
            case UnityEngine.SystemLanguage.SerboCroatian:
                twoLetterISOCodeLang = "SH";
                break;
            case UnityEngine.SystemLanguage.Slovak:
                twoLetterISOCodeLang = "SK";
                break;
            case UnityEngine.SystemLanguage.Slovenian:
                twoLetterISOCodeLang = "SL";
                break;
            case UnityEngine.SystemLanguage.Spanish:
                twoLetterISOCodeLang = "ES";
                break;
            case UnityEngine.SystemLanguage.Swedish:
                twoLetterISOCodeLang = "SV";
                break;
            case UnityEngine.SystemLanguage.Thai:
                twoLetterISOCodeLang = "TH";
                break;
            case UnityEngine.SystemLanguage.Turkish:
                twoLetterISOCodeLang = "TR";
                break;
            case UnityEngine.SystemLanguage.Ukrainian:
                twoLetterISOCodeLang = "UK";
                break;
            // Unknown is mapped explicitly to upper-case EN. The fallthrough default instead gives
            // defaultLanguage, which starts as lower-case en.
            case UnityEngine.SystemLanguage.Unknown:
                twoLetterISOCodeLang = "EN";
                break;
            case UnityEngine.SystemLanguage.Vietnamese:
                twoLetterISOCodeLang = "VI";
                break;
        }

        return twoLetterISOCodeLang;
    }

    /// <summary>
    /// Runs once, before the first use of any static member, so both fields are set before either
    /// method reads them. supportedLanguages is private and nothing else shown writes it, so only
    /// this constructor fills it.
    /// </summary>
    static LanguageUtils() {
        defaultLanguage = "en";
        supportedLanguages = new List<string> { "en", "pt", "es" };
    }
}
