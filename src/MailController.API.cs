using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The mailbox's server side: every change the player makes goes through API and, once the
/// server has taken it, into the lists.
/// </summary>
public partial class MailController
{
	public MailAPI API;

	partial void InitializeAPI()
	{
		API = new MailAPI();
		API.parent = this;
		API.Initialize();
	}

	public void SendModMail(long toUid, string content)
	{
		API.SendModMail(toUid, content, null);
	}

	/// <summary>
	/// Opens the composer addressed to the moderator, by the names given.
	/// </summary>
	public void SendModMail(long toUid, List<string> recipents)
	{
		ComposeMail(recipents);
	}

	/// <summary>
	/// Opens the composer addressed to the given user names.
	/// </summary>
	public void ComposeMail(List<string> recipents)
	{
		UI.UIManager.inst.OpenDlg("Mail/MailComposeDlg", new MailComposeDlg.Parameter() { recipents = recipents }, true, true, true);
	}

	/// <summary>
	/// Marks the unread ones of the mails read here and, with tagOnServer, on the server too;
	/// refreshUnread then recounts the unread total.
	/// </summary>
	public void MarkMailAsRead(int category, List<AbstractMailEntry> mails, bool tagOnServer, bool refreshUnread = false)
	{
		List<long> ids = new List<long>();
		for (int i = 0; i < mails.Count; i++)
		{
			AbstractMailEntry mail = mails[i];
			if (mail.isRead)
				continue;
			ids.Add(mail.mailID);
			mail.isRead = true;
			AbstractMailEntry own = GetMailById(mail.mailID);
			if (own != null)
				own.isRead = true;
			GetMailListOfType(mail.category).UpdateMail(mail);
		}
		if (tagOnServer)
			API.TagRead(category, ids);
		if (refreshUnread)
			UpdateUnReadCount();
	}

	/// <summary>
	/// Sets or clears the favourite mark of the mails; in the Favorite list clearing goes through
	/// the batch call, which sends each mail's own category.
	/// </summary>
	public void MarkFavToMails(List<AbstractMailEntry> mails, bool favorite, int category, Action callBack)
	{
		Action done = () =>
		{
			MailList favorites = GetMailListOfType(MailCategory.Favorite);
			for (int i = 0; i < mails.Count; i++)
			{
				AbstractMailEntry mail = mails[i];
				mail.isFavorite = favorite;
				MailList own = GetMailListOfType(mail.category);
				AbstractMailEntry ownMail = own.GetMailById(mail.mailID);
				if (ownMail != null)
					ownMail.isFavorite = favorite;
				if (favorite)
					favorites.AddMail(mail, false);
				else
					favorites.RemoveMail(mail.mailID, false);
				own.FavoriteMail(mail, favorite);
			}
			if (callBack != null)
				callBack();
		};
		if (!favorite && category == (int)MailCategory.Favorite)
		{
			API.BatchUnTagFavorite(mails, done);
		}
		else
		{
			Dictionary<long, bool> marks = new Dictionary<long, bool>();
			for (int i = 0; i < mails.Count; i++)
				marks[mails[i].mailID] = favorite;
			API.TagFavorite(marks, category, done);
		}
	}

	/// <summary>
	/// Deletes the mails whose attachment is claimed or absent; callBack gets true when some mails
	/// were kept because their attachment is still there to claim.
	/// </summary>
	public void DeleteMailList(int category, List<AbstractMailEntry> mails, Action<bool> callBack)
	{
		List<long> ids = new List<long>();
		for (int i = 0; i < mails.Count; i++)
		{
			if (!mails[i].CanReceiveAttachment())
				ids.Add(mails[i].mailID);
		}
		bool notDeleteFully = ids.Count < mails.Count;
		API.DeleteMail(category, ids, () =>
		{
			MailList list = GetMailListOfType((MailCategory)category);
			for (int i = 0; i < ids.Count; i++)
				list.RemoveMail(ids[i], false);
			UpdateUnReadCount();
			if (callBack != null)
				callBack(notDeleteFully);
		});
	}

	/// <summary>Claims the attachments of the mails that still have one, in one request.</summary>
	public void BatchGainAttachments(int category, List<AbstractMailEntry> mails)
	{
		List<AbstractMailEntry> receivable = new List<AbstractMailEntry>();
		ArrayList ids = new ArrayList();
		for (int i = 0; i < mails.Count; i++)
		{
			if (mails[i].CanReceiveAttachment())
			{
				receivable.Add(mails[i]);
				ids.Add(mails[i].mailID);
			}
		}
		if (ids.Count == 0)
			return;
		API.BatchGainAttachments(category, ids, (bool success, object result) =>
		{
			if (!success)
				return;
			for (int i = 0; i < receivable.Count; i++)
			{
				receivable[i].attachment_status = (int)AttachmentStatus.Received;
				GetMailListOfType(receivable[i].category).UpdateMail(receivable[i]);
			}
		});
	}
}
