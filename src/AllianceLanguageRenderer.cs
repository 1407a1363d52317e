using UnityEngine;

/// <summary>
/// One language choice of a list: holds its locale code and shows the language's own name. The row
/// is named by its list and its code (languageGrid_fr), its list being its parent.
/// </summary>
public class AllianceLanguageRenderer : MonoBehaviour
{
	public UILabel m_Label;

	public string m_Locale;

	public void Set(string locale)
	{
		m_Locale = locale;
		name = transform.parent.name + "_" + locale;
		m_Label.text = Language.Instance.GetLanguageName(locale);
	}
}
