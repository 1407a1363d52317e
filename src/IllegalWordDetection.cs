using System.Collections.Generic;
using System.Text;

/// <summary>
/// Finds listed words in text with a character tree built from the word list. Matching ignores
/// case and takes the longest listed word at each position; every character of a found word is
/// replaced by the mask, so the text keeps its length.
/// </summary>
public static class IllegalWordDetection
{
	private class Node
	{
		public Dictionary<char, Node> children = new Dictionary<char, Node>();
		public bool isWordEnd;
	}

	private static Node _root = new Node();

	/// <summary>
	/// Replaces the word list; empty entries are skipped.
	/// </summary>
	public static void Init(string[] words)
	{
		_root = new Node();
		for (int i = 0; i < words.Length; ++i)
		{
			string word = words[i].Trim();
			if (word.Length == 0)
				continue;

			Node node = _root;
			for (int c = 0; c < word.Length; ++c)
			{
				char key = char.ToLowerInvariant(word[c]);
				Node next;
				if (!node.children.TryGetValue(key, out next))
				{
					next = new Node();
					node.children.Add(key, next);
				}
				node = next;
			}
			node.isWordEnd = true;
		}
	}

	public static string Filter(string content, string mask)
	{
		StringBuilder sb = new StringBuilder(content.Length);
		int i = 0;
		while (i < content.Length)
		{
			int matchLength = MatchLength(content, i);
			if (matchLength > 0)
			{
				for (int c = 0; c < matchLength; ++c)
					sb.Append(mask);
				i += matchLength;
			}
			else
			{
				sb.Append(content[i]);
				++i;
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Length of the longest listed word starting at start; 0 when none starts there.
	/// </summary>
	private static int MatchLength(string content, int start)
	{
		Node node = _root;
		int longest = 0;
		for (int i = start; i < content.Length; ++i)
		{
			if (!node.children.TryGetValue(char.ToLowerInvariant(content[i]), out node))
				break;
			if (node.isWordEnd)
				longest = i - start + 1;
		}
		return longest;
	}
}
