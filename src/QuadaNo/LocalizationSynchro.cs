/*
 * Brings the current language's loading and in-game translation files up to the version the server
 * reports. SetLocalizationInfo stores the URL prefix and remote versions in static fields, and
 * StartSync then runs one check for each file kind. Each check compares the locally recorded
 * version with the remote one. If they differ, it adopts the copy bundled in Resources when that
 * copy carries the remote version, and otherwise downloads the file. Finished becomes true only
 * once both checks succeed; a failed download leaves it false.
 */
using System;
using System.IO;
using UnityEngine;

namespace QuadaNo
{
	public class LocalizationSynchro
	{
		public static string RemoteUrlPrefix = string.Empty;

		public static string RemoteLoadingLanguageVersion = string.Empty;

		public static string RemoteIngameLanguageVersion = string.Empty;

		public static readonly string LANGUAGES_PATH = Path.Combine(Application.persistentDataPath, "GameAssets/Languages");

		public static readonly string LOADING_LANGUAGE_VERSION_PATH = "GameAssets/Languages/loading_version";

		public static readonly string INGAME_LANGUAGE_VERSION_PATH = "GameAssets/Languages/ingame_version";

		private bool _languageCheckOk;

		private bool _loadingLanguageCheckOk;

		public void SetLocalizationInfo(string remotreUrlPrefix, string remoteLoadingLanguageVersion, string remoteInGameLanguageVersion)
		{
			RemoteUrlPrefix = remotreUrlPrefix;
			RemoteLoadingLanguageVersion = remoteLoadingLanguageVersion;
			RemoteIngameLanguageVersion = remoteInGameLanguageVersion;
		}

		public string GetRemoteVersion(bool isLoadingLanguage)
		{
			if (isLoadingLanguage)
			{
				return RemoteLoadingLanguageVersion;
			}
			return RemoteIngameLanguageVersion;
		}

		/// <summary>
		/// For prefix P, version 5 and language en, this gives P_loading/5/language_en.json for the
		/// loading file and P/5/language_en.json for the in-game one.
		/// </summary>
		public string GetRemoteLanguageUrl(string language, string version, bool isLoadingLanguage)
		{
			if (isLoadingLanguage)
			{
				return $"{RemoteUrlPrefix}_loading/{version}/language_{language}.json";
			}
			return $"{RemoteUrlPrefix}/{version}/language_{language}.json";
		}

		/// <summary>
		/// The version is tracked in a separate text file for each language and file kind, inside
		/// the languages folder.
		/// </summary>
		public string GetVersionFilePath(string language, bool isLoadingLanguage)
		{
			if (isLoadingLanguage)
			{
				return Path.Combine(LANGUAGES_PATH, $"loading_language_{language}_version.txt");
			}
			return Path.Combine(LANGUAGES_PATH, $"language_{language}_version.txt");
		}

		public string GetLanguageFilePath(string language, bool isLoadingLanguage)
		{
			return Localization.GetLanguageFilePath(language, isLoadingLanguage);
		}

		/// <summary>
		/// A missing version file gives an empty string, which counts as up to date when the remote
		/// version is also empty.
		/// </summary>
		public string GetCurrentVersion(string language, bool isLoadingLanguage)
		{
			string versionFilePath = GetVersionFilePath(language, isLoadingLanguage);
			if (File.Exists(versionFilePath))
			{
				return File.ReadAllText(versionFilePath);
			}
			UnityEngine.Debug.LogWarning("LocalizationSynchro - Cannot Read Current Version, Use Empty Version Number Instead");
			return string.Empty;
		}

		/// <summary>
		/// Returns the bundled version text only when both the version asset and the bundled
		/// language file exist in Resources; otherwise returns an empty string.
		/// </summary>
		public string GetPackageCachedVersion(string language, bool isLoadingLanguage)
		{
			if (isLoadingLanguage)
			{
				UnityEngine.TextAsset textAsset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(LOADING_LANGUAGE_VERSION_PATH);
				if ((bool)textAsset && Localization.Instance.IsLanguageCached(language, isLoadingLanguage))
				{
					return textAsset.text;
				}
			}
			else
			{
				UnityEngine.TextAsset textAsset2 = UnityEngine.Resources.Load<UnityEngine.TextAsset>(INGAME_LANGUAGE_VERSION_PATH);
				if ((bool)textAsset2 && Localization.Instance.IsLanguageCached(language, isLoadingLanguage))
				{
					return textAsset2.text;
				}
			}
			return string.Empty;
		}

		public void SetCurrentVersion(string language, bool isLoadingLanguage, string version)
		{
			string versionFilePath = GetVersionFilePath(language, isLoadingLanguage);
			Directory.CreateDirectory(Path.GetDirectoryName(versionFilePath));
			File.WriteAllText(versionFilePath, version);
		}

		public string GetCurrentLanguage()
		{
			return Localization.Instance.CurrentLanguage;
		}

		/// <summary>
		/// Both flags are reset first, so Finished stays false until the new checks complete. The
		/// in-game check can finish at once while the loading one waits on a download.
		/// </summary>
		public void StartSync()
		{
			_languageCheckOk = false;
			_loadingLanguageCheckOk = false;
			CheckLanguagesVersion(true);
			CheckLanguagesVersion(false);
		}

		public bool Finished
		{
			get
			{
				return _loadingLanguageCheckOk && _languageCheckOk;
			}
		}

		protected void CheckLanguagesVersion(bool isLoadingLanguage)
		{
			string currentLanguage = GetCurrentLanguage();
			string remoteVersion = GetRemoteVersion(isLoadingLanguage);
			string text = GetCurrentVersion(currentLanguage, isLoadingLanguage);
			// On a mismatch the stale version and language files are deleted, then the bundled
			// version is adopted if present. With local 3, remote 5 and bundled 5, version 5 is
			// written and the reload below copies the bundled file because the local one is gone.
			// With bundled 4 the versions still differ, so version 5 is downloaded.
			if (text != remoteVersion)
			{
				string versionFilePath = GetVersionFilePath(currentLanguage, isLoadingLanguage);
				if (File.Exists(versionFilePath))
				{
					File.Delete(versionFilePath);
				}
				string languageFilePath = GetLanguageFilePath(currentLanguage, isLoadingLanguage);
				if (File.Exists(languageFilePath))
				{
					File.Delete(languageFilePath);
				}
				text = GetPackageCachedVersion(currentLanguage, isLoadingLanguage);
				if (!string.IsNullOrEmpty(text))
				{
					SetCurrentVersion(currentLanguage, isLoadingLanguage, text);
				}
			}
			UnityEngine.Debug.Log($"SyncLanguagesState - curren language {currentLanguage} : current {(isLoadingLanguage ? "loading" : "ingame")} langugage version is {text}, remove version is {remoteVersion}");
			if (text == remoteVersion)
			{
				// A matching loading file is not merged in this branch; only the in-game file is
				// reloaded here.
				if (isLoadingLanguage)
				{
					_loadingLanguageCheckOk = true;
				}
				else
				{
					Localization.Instance.ReloadInGameLanguage();
					_languageCheckOk = true;
				}
			}
			else
			{
				string languageFilePath2 = GetLanguageFilePath(currentLanguage, isLoadingLanguage);
				string remoteLanguageUrl = GetRemoteLanguageUrl(currentLanguage, remoteVersion, isLoadingLanguage);
				LoaderBatch loaderBatch = LoaderManager.inst.PopBatch();
				loaderBatch.AddAsset(languageFilePath2, remoteLanguageUrl, null, false);
				// The callback uses the language, path and version captured at the time of the
				// check. If the result has no data, nothing is written and the flag stays false.
				loaderBatch.finishedEvent += delegate(LoaderBatch b)
				{
					LoaderInfo resultInfo = b.GetResultInfo(languageFilePath2);
					if (resultInfo != null && resultInfo.ResData != null)
					{
						UnityEngine.Debug.Log("SyncLanguagesState - download success");
						FileInfo fileInfo = new FileInfo(languageFilePath2);
						if (!Directory.Exists(fileInfo.DirectoryName))
						{
							Directory.CreateDirectory(fileInfo.DirectoryName);
						}
						File.WriteAllBytes(languageFilePath2, resultInfo.ResData);
						SetCurrentVersion(currentLanguage, isLoadingLanguage, remoteVersion);
						if (isLoadingLanguage)
						{
							Localization.Instance.ReloadLoadingLanguage();
							_loadingLanguageCheckOk = true;
						}
						else
						{
							Localization.Instance.ReloadInGameLanguage();
							_languageCheckOk = true;
						}
					}
				};
				LoaderManager.inst.Add(loaderBatch, false, false);
			}
		}
	}
}
