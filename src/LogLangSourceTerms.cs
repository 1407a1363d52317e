/*
 * Static switches and a shared key list, with no logic of their own.
 */
using System.Collections.Generic;

public static class LogLangSourceTerms
{
	public static bool logKeys;

	public static bool highlightLocalized;

	public static List<string> keys = new List<string>();
}
