using UnityEngine;

/// <summary>
/// A category tab of the mailbox, with the count of its unread mails on a badge that hides at 0.
/// </summary>
public class MailTabEntry : MonoBehaviour
{
	public MailCategory type;
	public GameObject badge;
	public UILabel countLabel;

	public void UpdateUI(long count)
	{
		NGUITools.SetActive(badge, count > 0);
		countLabel.text = count.ToString();
	}
}
