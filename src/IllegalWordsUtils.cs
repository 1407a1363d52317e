/*
 * Masks sensitive words in text with "*" using word lists loaded for the current language. Filter
 * loads the lists on first use. For zh-CN it matches anywhere in the text; for all other languages
 * it first pads each word with marker characters. WarningIllegalWords uses Filter to show a toast
 * when the text would change, and Dispose makes the next call reload the lists.
 */
using System;
using UnityEngine;
using UI;

public class IllegalWordsUtils
{
	private const string FILTER_SOURCE_PATH = "TextAsset/WordFilter/FilterSource_";
	private const string PUNCTUATION_MARKER = "`";
	
	static string[] lineArray;
	static System.Collections.Generic.Dictionary<string, int> keyValueToLine;
	
	private enum FilterType
	{
		MATCH_ALL = 0,
		MATCH_PART,
	};
	
	public static void Init()
	{
		// match all sensitive words
		TextAsset data = AssetManager.Instance.HandyLoad(FILTER_SOURCE_PATH + QuadaNo.Localization.Instance.CurrentLanguage, null) as TextAsset;
		
		//match those sensitive words that have the same pattern as zh-CN or zh-TW
		TextAsset otherData = null;
		// Both Chinese variants load both lists, so zh-TW also filters zh-CN words and the
		// reverse.
		if (QuadaNo.Localization.Instance.CurrentLanguage == "zh-TW")
		{
			otherData = AssetManager.Instance.HandyLoad(FILTER_SOURCE_PATH + "zh-CN", null) as TextAsset;
		}
		else if (QuadaNo.Localization.Instance.CurrentLanguage == "zh-CN")
		{
			otherData = AssetManager.Instance.HandyLoad(FILTER_SOURCE_PATH + "zh-TW", null) as TextAsset;
		}
		
		System.Collections.Generic.List<string> words = new System.Collections.Generic.List<string>();
		if (otherData != null)
		{
			words.AddRange(otherData.text.Split(new char[]{'|'}));
		}
		if(data != null )
		{
			words.AddRange(data.text.Split(new char[]{'|'}));
		}
		
		IllegalWordDetection.Init(words.ToArray());
	}

	private static FilterType CurrentFilterType()
	{
		switch (QuadaNo.Localization.Instance.CurrentLanguage)
		{
			case "zh-CN":
				return FilterType.MATCH_PART;

			default:
				return FilterType.MATCH_ALL;
		}
	}

	private static bool inited = false;
    public static string Filter(string content)
    {
		// This copy is returned unchanged if filtering throws. A null content fails here, outside
		// the try.
		string result = string.Copy(content);
		if (!inited)
		{
			Init();
			inited = true;
		}
		
		try
		{
			if (CurrentFilterType() == FilterType.MATCH_ALL)
			{
	            //Filter every words , if the character is space or punctation
				content = PUNCTUATION_MARKER + content.Replace(" ", PUNCTUATION_MARKER) + PUNCTUATION_MARKER;
				// For example, "a bc" becomes "`a`bc`" (length 6), Substring(1, 4) of the filtered
				// text gives "a`bc", and that is restored to "a bc". Any backtick already in the
				// input also comes back as a space.
				string filteredContent = IllegalWordDetection.Filter(content, "*").Substring(1, content.Length - 2);
				return filteredContent.Replace(PUNCTUATION_MARKER, " ");
			}
			else
			{
				return IllegalWordDetection.Filter(content, "*");
			}
		}
		catch
		{
			return result;
		}
    } 
	
	/**
	 * if input contains illegal words , alert user
	 */
	public static bool WarningIllegalWords(string content)
	{
		string contentCopy1 = string.Copy(content);
		
		if (!content.Equals(Filter(contentCopy1)))
		{
		    UIManager.inst.toast.Show(Utils.XLAT("toast_all_name_failure"), null, 3f);
			return true;
		}
		
		return false;
	}
	
	public static void Dispose()
	{
		inited = false;
	}
}
