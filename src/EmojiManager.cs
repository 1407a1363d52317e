using System.Text;

/// <summary>
/// Makes texts that players wrote showable by the labels' fonts, which have no emoji glyphs: the
/// emoji sequences (characters outside the basic plane, with the joiners, variation selectors and
/// keycap marks that build them) are taken out of a label's text instead of showing as boxes.
/// </summary>
public class EmojiManager
{
	private const char ZERO_WIDTH_JOINER = '\u200D';
	private const char VARIATION_SELECTOR_TEXT = '\uFE0E';
	private const char VARIATION_SELECTOR_EMOJI = '\uFE0F';
	private const char COMBINING_KEYCAP = '\u20E3';

	private static EmojiManager _instance;

	public static EmojiManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new EmojiManager();
			return _instance;
		}
	}

	public void ProcessEmojiLabel(UILabel label)
	{
		label.text = RemoveEmoji(label.text);
	}

	private static string RemoveEmoji(string text)
	{
		StringBuilder result = null;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			bool emoji = char.IsSurrogate(c) || c == ZERO_WIDTH_JOINER || c == VARIATION_SELECTOR_TEXT
				|| c == VARIATION_SELECTOR_EMOJI || c == COMBINING_KEYCAP;
			if (emoji)
			{
				if (result == null)
					result = new StringBuilder(text, 0, i, text.Length);
				continue;
			}
			if (result != null)
				result.Append(c);
		}
		return result == null ? text : result.ToString();
	}
}
