using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's mailbox: one MailList per category, filled from the mail events that the server
/// requests publish (pages, sent and pushed mails), and the unread count over all of them.
/// </summary>
public partial class MailController
{
	private Dictionary<MailCategory, MailList> _lists = new Dictionary<MailCategory, MailList>();

	/// <summary>Unread mails over all categories but Favorite, as of the last UpdateUnReadCount.</summary>
	public long UnReadCount { get; private set; }

	public MailController()
	{
		Events events = GameEngine.Instance.events;
		events.OnReceiveMail += OnReceiveMail;
		events.OnReceiveFavMail += OnReceiveFavMail;
		events.OnUpdateMail += OnUpdateMail;
		InitializeAPI();
	}

	partial void InitializeAPI();

	public MailList GetMailListOfType(MailCategory category)
	{
		MailList list;
		if (!_lists.TryGetValue(category, out list))
		{
			list = new MailList(category);
			_lists.Add(category, list);
		}
		return list;
	}

	/// <summary>The mail in its own category's list, else in Favorite; null when not loaded.</summary>
	public AbstractMailEntry GetMailById(long mailID)
	{
		AbstractMailEntry favorite = null;
		foreach (KeyValuePair<MailCategory, MailList> pair in _lists)
		{
			AbstractMailEntry mail = pair.Value.GetMailById(mailID);
			if (mail == null)
				continue;
			if (pair.Key != MailCategory.Favorite)
				return mail;
			favorite = mail;
		}
		return favorite;
	}

	public void UpdateUnReadCount()
	{
		long count = 0;
		foreach (KeyValuePair<MailCategory, MailList> pair in _lists)
		{
			if (pair.Key != MailCategory.Favorite)
				count += pair.Value.GetUnreadedCount();
		}
		UnReadCount = count;
	}

	private static AbstractMailEntry CreateEntry(Hashtable data)
	{
		int category = 0;
		DatabaseTools.UpdateData(data, "category", ref category);
		AbstractMailEntry mail;
		if ((MailCategory)category == MailCategory.System)
			mail = new SystemMessage();
		else if ((MailCategory)category == MailCategory.BattleReport)
			mail = new WarMessage();
		else
			mail = new AbstractMailEntry();
		mail.ApplyData(data);
		return mail;
	}

	private void OnReceiveMail(Hashtable data, bool isNew)
	{
		if (data == null)
			return;
		AbstractMailEntry mail = CreateEntry(data);
		GetMailListOfType(mail.category).AddMail(mail, isNew);
	}

	private void OnReceiveFavMail(Hashtable data, bool isNew)
	{
		if (data == null)
			return;
		GetMailListOfType(MailCategory.Favorite).AddMail(CreateEntry(data), isNew);
	}

	/// <summary>
	/// A mail sent, changed or deleted outside a page load: a deleted one leaves the lists, any
	/// other one is added to its category's list or replaces the copy there.
	/// </summary>
	private void OnUpdateMail(Hashtable data)
	{
		if (data == null)
			return;
		AbstractMailEntry mail = CreateEntry(data);
		int status = 0;
		DatabaseTools.UpdateData(data, "status", ref status);
		if (status == (int)MailStatus.STATUS_DELETE)
		{
			GetMailListOfType(mail.category).RemoveMail(mail.mailID, true);
			GetMailListOfType(MailCategory.Favorite).RemoveMail(mail.mailID, true);
		}
		else
		{
			GetMailListOfType(mail.category).AddMail(mail, false);
		}
		UpdateUnReadCount();
	}
}
