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

    /// <summary>
    /// Each language's name in that language, as the pickers show it.
    /// </summary>
    private static readonly Dictionary<string, string> LanguageNames = new Dictionary<string, string>
    {
        { "en", "English" },
        { "fr", "Français" },
        { "de", "Deutsch" },
        { "es", "Español" },
        { "it", "Italiano" },
        { "pt", "Português" },
        { "ru", "Русский" },
        { "tr", "Türkçe" },
        { "ar", "العربية" },
        { "ja", "日本語" },
        { "ko", "한국어" },
        { "th", "ไทย" },
        { "id", "Bahasa Indonesia" },
        { "vi", "Tiếng Việt" },
        { "nl", "Nederlands" },
        { "pl", "Polski" },
        { "sv", "Svenska" },
        { "zh-CN", "简体中文" },
        { "zh-TW", "繁體中文" },
    };

    /// <summary>
    /// Codes of the languages chat messages can be translated into: the languages of the game.
    /// </summary>
    public List<string> Translator
    {
        get { return Localization; }
    }

    /// <summary>
    /// Codes of the languages an alliance can name as the one its members speak.
    /// </summary>
    public List<string> Communication
    {
        get { return Localization; }
    }

    /// <summary>
    /// The language's own name for a code; an unknown code is shown as it is.
    /// </summary>
    public string GetLanguageName(string code)
    {
        string name;
        if (code != null && LanguageNames.TryGetValue(code, out name))
            return name;
        return code;
    }

    /// <summary>
    /// The language the player is looked for alliances in: the one the game is played in.
    /// </summary>
    public string GetAllianceLanguage()
    {
        return GetLocalizationLanguage();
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
