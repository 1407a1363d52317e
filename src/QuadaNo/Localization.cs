/*
 * Keeps one in-memory dictionary of translated terms and answers lookups, reshaping right-to-left
 * text when asked. The dictionary is filled by merging the loading-screen and in-game JSON files
 * into it. The chosen language is stored in PlayerPrefs, and reading or writing CurrentLanguage
 * also recomputes the right-to-left flag. When no local file exists, the reload methods first copy
 * the bundled copy from Resources into persistent storage and then merge it. Later files overwrite
 * matching keys, and keys absent from them survive. A single instance is created on first access
 * to Instance.
 */
using ArabicSupport;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace QuadaNo
{
	public class Localization
	{
		private const string KOA_LANGUAGE = "ROB_LANGUAGE";

		public static readonly string LocalLanguagesPath = Application.persistentDataPath + "/GameAssets/Languages";

		public const string DEBUG_MODE_KEY = "Localization_DebugMode";

		private const int CAPICITY = 15000;

		/// <summary>
		/// Language codes whose text is reshaped with ArabicFixer in Get. Matching is exact, so a
		/// regional code not in this list, such as he-IL, is not treated as right-to-left.
		/// </summary>
		protected string[] LanguagesRTL = new string[20]
		{
			"ar-DZ",
			"ar",
			"ar-BH",
			"ar-EG",
			"ar-IQ",
			"ar-JO",
			"ar-KW",
			"ar-LB",
			"ar-LY",
			"ar-MA",
			"ar-OM",
			"ar-QA",
			"ar-SA",
			"ar-SY",
			"ar-TN",
			"ar-AE",
			"ar-YE",
			"he",
			"ur",
			"ji"
		};

		private Dictionary<string, string> _allTerms = new Dictionary<string, string>(CAPICITY);

		public bool _isRight2Left;

		private bool _debugMode;

		private static Localization _instance = null;

		public static Localization Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Localization();
				}
				return _instance;
			}
		}

		protected bool IsRTL(string Code)
		{
			return Array.IndexOf(LanguagesRTL, Code) >= 0;
		}

		/// <summary>
		/// The flag changes only when CurrentLanguage is read or set, so it reflects the last
		/// language seen there rather than PlayerPrefs directly.
		/// </summary>
		public bool IsRight2Left
		{
			get
			{
				return _isRight2Left;
			}
		}

		public string CurrentLanguage
		{
			get
			{
				string @string = PlayerPrefs.GetString("ROB_LANGUAGE", string.Empty);
				_isRight2Left = IsRTL(@string);
				return @string;
			}
			set
			{
				PlayerPrefs.SetString("ROB_LANGUAGE", value);
				_isRight2Left = IsRTL(value);
				PlayerPrefs.Save();
			}
		}

		public bool DebugMode
		{
			get
			{
				return _debugMode;
			}
			set
			{
				if (_debugMode != value)
				{
					_debugMode = value;
					PlayerPrefs.SetInt("Localization_DebugMode", _debugMode ? 1 : 0);
				}
			}
		}

		/// <summary>
		/// Builds either the local file path or the Resources path; the Resources form omits .json
		/// because Resources.Load takes paths without an extension. For en, loading and local, the
		/// result is persistentDataPath/GameAssets/Languages/Loading/language_en.json.
		/// </summary>
		public static string GetLanguageFilePath(string language, bool isLoadingLanguage, bool fromResources = false)
		{
			if (!fromResources)
			{
				if (isLoadingLanguage)
				{
					return Path.Combine(LocalLanguagesPath, string.Format("Loading/language_{0}.json", language));
				}
				return Path.Combine(LocalLanguagesPath, string.Format("InGame/language_{0}.json", language));
			}
			if (isLoadingLanguage)
			{
				return Path.Combine("GameAssets/Languages", string.Format("Loading/language_{0}", language));
			}
			return Path.Combine("GameAssets/Languages", string.Format("InGame/language_{0}", language));
		}

		/// <summary>
		/// Checks only the bundled Resources copy, not the file in persistent storage.
		/// </summary>
		public bool IsLanguageCached(string language, bool isLoadingLanguage)
		{
			string languageFilePath = GetLanguageFilePath(language, isLoadingLanguage, true);
			UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(languageFilePath);
			return textAsset != null;
		}

		protected void CopyTextFileFromResources(string pathInResources, string destPath)
		{
			UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(pathInResources);
			if ((bool)textAsset)
			{
				FileInfo fileInfo = new FileInfo(destPath);
				if (!Directory.Exists(fileInfo.DirectoryName))
				{
					Directory.CreateDirectory(fileInfo.DirectoryName);
				}
				File.WriteAllBytes(destPath, textAsset.bytes);
			}
			else
			{
				UnityEngine.Debug.Log($"Copy From Resources Failed. {pathInResources} => {destPath}");
			}
		}

		public void ReloadLoadingLanguage()
		{
			string languageFilePath = GetLanguageFilePath(CurrentLanguage, true);
			if (!File.Exists(languageFilePath))
			{
				string languageFilePath2 = GetLanguageFilePath(CurrentLanguage, true, true);
				CopyTextFileFromResources(languageFilePath2, languageFilePath);
			}
			MergeWithJsonFile(languageFilePath);
		}

		public void ReloadInGameLanguage()
		{
			string languageFilePath = GetLanguageFilePath(CurrentLanguage, false);
			if (!File.Exists(languageFilePath))
			{
				string languageFilePath2 = GetLanguageFilePath(CurrentLanguage, false, true);
				CopyTextFileFromResources(languageFilePath2, languageFilePath);
			}
			MergeWithJsonFile(languageFilePath);
		}

		/// <summary>
		/// Replaces the dictionary with a fresh one of the same initial capacity; terms return only
		/// after another reload.
		/// </summary>
		public void ClearAll()
		{
			_allTerms = new Dictionary<string, string>(CAPICITY);
		}

		protected void MergeWithJsonFile(string jsonFilePath)
		{
			if (!File.Exists(jsonFilePath))
			{
				UnityEngine.Debug.Log($"Localization - Can Not Load Json File {jsonFilePath}");
				return;
			}
			string jsonText = File.ReadAllText(jsonFilePath);
			MergeWithJsonText(jsonText);
		}

		protected void MergeWithJsonText(string jsonText)
		{
			try
			{
				// PopulateObject adds or overwrites entries in the existing dictionary instead of
				// replacing it.
				JsonConvert.PopulateObject(jsonText, _allTerms);
			}
			catch
			{
				UnityEngine.Debug.LogError("Localization::MergeWithJsonText() Error: Json Text Not Valid.");
			}
		}

		/// <summary>
		/// In debug mode the key itself is returned. A missing key falls back to the key, and a
		/// null or empty key gives an empty string. Right-to-left text is then reshaped, and any
		/// }.{NO sequence left afterwards is rewritten as {NO.}.
		/// </summary>
		public string Get(string key, bool FixForRTL = true)
		{
			if (DebugMode)
			{
				return key;
			}
			string value = string.Empty;
			if (!string.IsNullOrEmpty(key) && !_allTerms.TryGetValue(key, out value))
			{
				value = key;
			}
			if (IsRight2Left && FixForRTL)
			{
				value = ArabicFixer.Fix(value, false, false);
				value = value.Replace("}.{NO", "{NO.}");
			}
			return value;
		}

		/// <summary>
		/// Placeholders are replaced after the lookup and any reshaping, so the substituted values
		/// are not reshaped. For example, the text Hi {name} with name=Ana gives Hi Ana.
		/// </summary>
		public string GetWithPara(string key, Dictionary<string, string> param)
		{
			string text = Get(key);
			using (Dictionary<string, string>.Enumerator enumerator = param.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string arg = "{" + enumerator.Current.Key + "}";
					text = text.Replace(arg, enumerator.Current.Value);
				}
			}
			return text;
		}

		/// <summary>
		/// Positional variant: param[0] replaces every {0}, param[1] every {1}, and so on.
		/// </summary>
		public string GetWithMultyContents(string key, bool FixForRTL = true, params string[] param)
		{
			string text = Get(key, FixForRTL);
			for (int i = 0; i < param.Length; i++)
			{
				string oldValue = "{" + i + "}";
				text = text.Replace(oldValue, param[i]);
			}
			return text;
		}
	}
}
