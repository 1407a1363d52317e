using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The languages the game can be played in, and which one is in use. The choice is the one the
/// localization store keeps; before the player has chosen, the device language is used when the
/// game supports it, and English otherwise.
/// </summary>
public class Language
{
    private const string DEFAULT_LANGUAGE = "en";

    private static Language _instance;

    public static Language Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Language();
            return _instance;
        }
    }

    /// <summary>
    /// Device language to the code of the game's text for it.
    /// </summary>
    private static readonly Dictionary<SystemLanguage, string> SystemLanguageCodes = new Dictionary<SystemLanguage, string>
    {
        { SystemLanguage.English, "en" },
        { SystemLanguage.French, "fr" },
        { SystemLanguage.German, "de" },
        { SystemLanguage.Spanish, "es" },
        { SystemLanguage.Italian, "it" },
        { SystemLanguage.Portuguese, "pt" },
        { SystemLanguage.Russian, "ru" },
        { SystemLanguage.Turkish, "tr" },
        { SystemLanguage.Arabic, "ar" },
        { SystemLanguage.Japanese, "ja" },
        { SystemLanguage.Korean, "ko" },
        { SystemLanguage.Thai, "th" },
        { SystemLanguage.Indonesian, "id" },
        { SystemLanguage.Vietnamese, "vi" },
        { SystemLanguage.Dutch, "nl" },
        { SystemLanguage.Polish, "pl" },
        { SystemLanguage.Swedish, "sv" },
        { SystemLanguage.Chinese, "zh-CN" },
        { SystemLanguage.ChineseSimplified, "zh-CN" },
        { SystemLanguage.ChineseTraditional, "zh-TW" },
    };

    private List<string> _localization;

    /// <summary>
    /// Codes of every language the game's text exists in, each once, English first.
    /// </summary>
    public List<string> Localization
    {
        get
        {
            if (_localization == null)
            {
                _localization = new List<string>();
                _localization.Add(DEFAULT_LANGUAGE);
                foreach (string code in SystemLanguageCodes.Values)
                {
                    if (!_localization.Contains(code))
                        _localization.Add(code);
                }
            }
            return _localization;
        }
    }

    public string GetLocalizationLanguage()
    {
        string current = QuadaNo.Localization.Instance.CurrentLanguage;
        if (!string.IsNullOrEmpty(current))
            return current;

        string code;
        if (SystemLanguageCodes.TryGetValue(Application.systemLanguage, out code))
            return code;
        return DEFAULT_LANGUAGE;
    }
}
