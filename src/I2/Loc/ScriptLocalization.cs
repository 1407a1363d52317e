using System.Collections.Generic;

namespace I2.Loc
{
	/// <summary>
	/// The game's accessor for localised text. Terms come from QuadaNo.Localization's term table; a
	/// key with no term there comes back as the key itself.
	/// </summary>
	public static class ScriptLocalization
	{
		public static string Get(string Term, bool FixForRTL = true)
		{
			return QuadaNo.Localization.Instance.Get(Term, FixForRTL);
		}

		/// <summary>
		/// Each {name} in the text is replaced with the value of name in param; for example, Hi {0}
		/// with 0=Ana gives Hi Ana.
		/// </summary>
		public static string GetWithPara(string Term, Dictionary<string, string> param, bool FixForRTL = true)
		{
			string text = Get(Term, FixForRTL);
			foreach (KeyValuePair<string, string> pair in param)
			{
				text = text.Replace("{" + pair.Key + "}", pair.Value);
			}
			return text;
		}

		/// <summary>
		/// Like GetWithPara with the contents named by their place: {0} is the first, {1} the
		/// second...
		/// </summary>
		public static string GetWithMultyContents(string Term, bool FixForRTL, params string[] contents)
		{
			return QuadaNo.Localization.Instance.GetWithMultyContents(Term, FixForRTL, contents);
		}
	}
}
