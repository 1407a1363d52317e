using UnityEngine;

/// <summary>
/// The notice shown over an empty mail list. tipKeys holds, by MailCategory value, the
/// localization key of each category's notice (set on the prefab).
/// </summary>
public class MailNoItemDisplay : MonoBehaviour
{
	public UILabel tipLabel;
	public string[] tipKeys;

	public void Show(MailCategory category)
	{
		int index = (int)category;
		if (tipKeys != null && index < tipKeys.Length)
			tipLabel.text = Utils.XLAT(tipKeys[index]);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
