// Stand-in for the ArabicSupport library's ArabicFixer, for text renderers with no right-to-left
// support: it joins Arabic-script letters into their presentation forms (isolated, initial, medial,
// final, and the lam-alef ligatures) and reverses each line into left-to-right display order, keeping
// runs of other text (words, numbers, {placeholders}) in reading order. The game's localization relies
// on that shape (it repairs a placeholder after the reordering), so the text is really reshaped.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		const char LAM = '\u0644';
		const char TATWEEL = '\u0640';

		/// <summary>
		/// Letter, then its isolated, final, initial and medial forms; 0 where the letter has no such
		/// form (no initial form: it does not join the letter after it).
		/// </summary>
		static readonly char[,] FormTable =
		{
			{ '\u0621', '\uFE80', '\0', '\0', '\0' },
			{ '\u0622', '\uFE81', '\uFE82', '\0', '\0' },
			{ '\u0623', '\uFE83', '\uFE84', '\0', '\0' },
			{ '\u0624', '\uFE85', '\uFE86', '\0', '\0' },
			{ '\u0625', '\uFE87', '\uFE88', '\0', '\0' },
			{ '\u0626', '\uFE89', '\uFE8A', '\uFE8B', '\uFE8C' },
			{ '\u0627', '\uFE8D', '\uFE8E', '\0', '\0' },
			{ '\u0628', '\uFE8F', '\uFE90', '\uFE91', '\uFE92' },
			{ '\u0629', '\uFE93', '\uFE94', '\0', '\0' },
			{ '\u062A', '\uFE95', '\uFE96', '\uFE97', '\uFE98' },
			{ '\u062B', '\uFE99', '\uFE9A', '\uFE9B', '\uFE9C' },
			{ '\u062C', '\uFE9D', '\uFE9E', '\uFE9F', '\uFEA0' },
			{ '\u062D', '\uFEA1', '\uFEA2', '\uFEA3', '\uFEA4' },
			{ '\u062E', '\uFEA5', '\uFEA6', '\uFEA7', '\uFEA8' },
			{ '\u062F', '\uFEA9', '\uFEAA', '\0', '\0' },
			{ '\u0630', '\uFEAB', '\uFEAC', '\0', '\0' },
			{ '\u0631', '\uFEAD', '\uFEAE', '\0', '\0' },
			{ '\u0632', '\uFEAF', '\uFEB0', '\0', '\0' },
			{ '\u0633', '\uFEB1', '\uFEB2', '\uFEB3', '\uFEB4' },
			{ '\u0634', '\uFEB5', '\uFEB6', '\uFEB7', '\uFEB8' },
			{ '\u0635', '\uFEB9', '\uFEBA', '\uFEBB', '\uFEBC' },
			{ '\u0636', '\uFEBD', '\uFEBE', '\uFEBF', '\uFEC0' },
			{ '\u0637', '\uFEC1', '\uFEC2', '\uFEC3', '\uFEC4' },
			{ '\u0638', '\uFEC5', '\uFEC6', '\uFEC7', '\uFEC8' },
			{ '\u0639', '\uFEC9', '\uFECA', '\uFECB', '\uFECC' },
			{ '\u063A', '\uFECD', '\uFECE', '\uFECF', '\uFED0' },
			{ '\u0641', '\uFED1', '\uFED2', '\uFED3', '\uFED4' },
			{ '\u0642', '\uFED5', '\uFED6', '\uFED7', '\uFED8' },
			{ '\u0643', '\uFED9', '\uFEDA', '\uFEDB', '\uFEDC' },
			{ '\u0644', '\uFEDD', '\uFEDE', '\uFEDF', '\uFEE0' },
			{ '\u0645', '\uFEE1', '\uFEE2', '\uFEE3', '\uFEE4' },
			{ '\u0646', '\uFEE5', '\uFEE6', '\uFEE7', '\uFEE8' },
			{ '\u0647', '\uFEE9', '\uFEEA', '\uFEEB', '\uFEEC' },
			{ '\u0648', '\uFEED', '\uFEEE', '\0', '\0' },
			{ '\u0649', '\uFEEF', '\uFEF0', '\0', '\0' },
			{ '\u064A', '\uFEF1', '\uFEF2', '\uFEF3', '\uFEF4' },
			// Urdu and Persian letters.
			{ '\u0679', '\uFB66', '\uFB67', '\uFB68', '\uFB69' },
			{ '\u067E', '\uFB56', '\uFB57', '\uFB58', '\uFB59' },
			{ '\u0686', '\uFB7A', '\uFB7B', '\uFB7C', '\uFB7D' },
			{ '\u0688', '\uFB88', '\uFB89', '\0', '\0' },
			{ '\u0691', '\uFB8C', '\uFB8D', '\0', '\0' },
			{ '\u0698', '\uFB8A', '\uFB8B', '\0', '\0' },
			{ '\u06A9', '\uFB8E', '\uFB8F', '\uFB90', '\uFB91' },
			{ '\u06AF', '\uFB92', '\uFB93', '\uFB94', '\uFB95' },
			{ '\u06BA', '\uFB9E', '\uFB9F', '\0', '\0' },
			{ '\u06BE', '\uFBAA', '\uFBAB', '\uFBAC', '\uFBAD' },
			{ '\u06C1', '\uFBA6', '\uFBA7', '\uFBA8', '\uFBA9' },
			{ '\u06CC', '\uFBFC', '\uFBFD', '\uFBFE', '\uFBFF' },
			{ '\u06D2', '\uFBAE', '\uFBAF', '\0', '\0' },
		};

		/// <summary>
		/// Alef after lam, then the isolated and final forms of the ligature.
		/// </summary>
		static readonly char[,] LamAlefTable =
		{
			{ '\u0622', '\uFEF5', '\uFEF6' },
			{ '\u0623', '\uFEF7', '\uFEF8' },
			{ '\u0625', '\uFEF9', '\uFEFA' },
			{ '\u0627', '\uFEFB', '\uFEFC' },
		};

		static Dictionary<char, char[]> _forms;
		static Dictionary<char, char[]> _lamAlef;

		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			if (string.IsNullOrEmpty(str))
			{
				return str;
			}
			if (_forms == null)
			{
				_forms = ToDictionary(FormTable);
				_lamAlef = ToDictionary(LamAlefTable);
			}
			string[] lines = str.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i] = FixLine(lines[i], showTashkeel, useHinduNumbers);
			}
			return string.Join("\n", lines);
		}

		static Dictionary<char, char[]> ToDictionary(char[,] table)
		{
			Dictionary<char, char[]> result = new Dictionary<char, char[]>();
			for (int row = 0; row < table.GetLength(0); row++)
			{
				char[] forms = new char[table.GetLength(1) - 1];
				for (int col = 1; col < table.GetLength(1); col++)
				{
					forms[col - 1] = table[row, col];
				}
				result[table[row, 0]] = forms;
			}
			return result;
		}

		static string FixLine(string line, bool showTashkeel, bool useHinduNumbers)
		{
			bool rightToLeft = false;
			for (int i = 0; i < line.Length; i++)
			{
				if (IsRightToLeft(line[i]))
				{
					rightToLeft = true;
					break;
				}
			}
			if (!rightToLeft)
			{
				return line;
			}

			StringBuilder text = new StringBuilder(line.Length);
			for (int i = 0; i < line.Length; i++)
			{
				char c = line[i];
				if (!showTashkeel && IsMark(c))
				{
					continue;
				}
				if (useHinduNumbers && c >= '0' && c <= '9')
				{
					c = (char)('\u0660' + (c - '0'));
				}
				text.Append(c);
			}
			return Reorder(Shape(text.ToString()));
		}

		/// <summary>
		/// Picks each letter's form from whether its neighbours (marks skipped) join it.
		/// </summary>
		static string Shape(string text)
		{
			StringBuilder shaped = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				char[] forms;
				if (!_forms.TryGetValue(c, out forms))
				{
					shaped.Append(c);
					continue;
				}
				int prev = Neighbour(text, i, -1);
				int next = Neighbour(text, i, 1);
				bool joinsPrev = prev >= 0 && JoinsNext(text[prev]) && forms[1] != '\0';

				char[] ligature;
				if (c == LAM && next >= 0 && _lamAlef.TryGetValue(text[next], out ligature))
				{
					shaped.Append(joinsPrev ? ligature[1] : ligature[0]);
					// Marks between the lam and the alef stay with the ligature.
					shaped.Append(text, i + 1, next - i - 1);
					i = next;
					continue;
				}

				bool joinsNext = next >= 0 && JoinsPrev(text[next]) && forms[2] != '\0';
				if (joinsPrev)
				{
					shaped.Append(joinsNext ? forms[3] : forms[1]);
				}
				else
				{
					shaped.Append(joinsNext ? forms[2] : forms[0]);
				}
			}
			return shaped.ToString();
		}

		static int Neighbour(string text, int index, int step)
		{
			for (int i = index + step; i >= 0 && i < text.Length; i += step)
			{
				if (!IsMark(text[i]))
				{
					return i;
				}
			}
			return -1;
		}

		static bool JoinsNext(char c)
		{
			char[] forms;
			return c == TATWEEL || (_forms.TryGetValue(c, out forms) && forms[2] != '\0');
		}

		static bool JoinsPrev(char c)
		{
			char[] forms;
			return c == TATWEEL || (_forms.TryGetValue(c, out forms) && forms[1] != '\0');
		}

		/// <summary>
		/// Reverses the line for left-to-right display: right-to-left letters (with their marks) and
		/// separators one by one, every other run as a whole. Separators between two such runs belong
		/// to them, so "Hi there" or "{NO.}" inside the line keep their order.
		/// </summary>
		static string Reorder(string text)
		{
			List<string> tokens = new List<string>();
			int i = 0;
			while (i < text.Length)
			{
				int start = i;
				if (IsRightToLeft(text[i]) || IsSeparator(text[i]))
				{
					i++;
					while (i < text.Length && IsMark(text[i]))
					{
						i++;
					}
				}
				else
				{
					while (true)
					{
						while (i < text.Length && !IsRightToLeft(text[i]) && !IsSeparator(text[i]))
						{
							i++;
						}
						// Separators followed by another left-to-right run join this run.
						int end = i;
						while (end < text.Length && IsSeparator(text[end]))
						{
							end++;
						}
						if (end == i || end == text.Length || IsRightToLeft(text[end]))
						{
							break;
						}
						i = end;
					}
				}
				tokens.Add(text.Substring(start, i - start));
			}
			StringBuilder result = new StringBuilder(text.Length);
			for (int t = tokens.Count - 1; t >= 0; t--)
			{
				result.Append(tokens[t]);
			}
			return result.ToString();
		}

		static bool IsRightToLeft(char c)
		{
			if ((c >= '\u0660' && c <= '\u0669') || (c >= '\u06F0' && c <= '\u06F9'))
			{
				return false;
			}
			return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
		}

		static bool IsMark(char c)
		{
			return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
		}

		static bool IsSeparator(char c)
		{
			return char.IsWhiteSpace(c) || ".,:;!?\u060C\u061B\u061F".IndexOf(c) >= 0;
		}
	}
}
