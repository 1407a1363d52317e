using System;
using UnityEngine;

/// <summary>
/// One row of the mail list: subject, when it came, and marks for unread, favourite and an
/// attachment still to collect, with a tick box. Ticking it flips data.isSelected and tells the
/// list through EditorClick.
/// </summary>
public class MailListRender : MonoBehaviour
{
	public UILabel subjectLabel;
	public UILabel timeLabel;
	public GameObject unreadMark;
	public GameObject favoriteMark;
	public GameObject attachmentMark;
	public UIToggle selectToggle;

	[HideInInspector]
	public MailController controller;

	public MailRenderData data;

	public Action<MailRenderData> EditorClick;

	public AbstractMailEntry mail { get; private set; }

	public bool Selected
	{
		get { return data != null && data.isSelected; }
		set
		{
			if (data != null)
				data.isSelected = value;
			selectToggle.value = value;
		}
	}

	public void SetMailEntry(AbstractMailEntry entry)
	{
		mail = entry;
		if (data != null)
			data.mail = entry;
		Refresh();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		Refresh();
	}

	/// <summary>
	/// Shows the mail's current state; a row without a mail is left as it is.
	/// </summary>
	public void Refresh()
	{
		if (mail == null)
			return;
		subjectLabel.text = mail.subject;
		timeLabel.text = Utils.FormatTimeForMail(mail.time);
		NGUITools.SetActive(unreadMark, !mail.isRead);
		NGUITools.SetActive(favoriteMark, mail.isFavorite);
		NGUITools.SetActive(attachmentMark, mail.CanReceiveAttachment());
		selectToggle.value = Selected;
	}

	public void OnSelectClick()
	{
		Selected = !Selected;
		if (EditorClick != null)
			EditorClick(data);
	}
}
