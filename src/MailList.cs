using System;
using System.Collections.Generic;

/// <summary>
/// The mails of one category as far as they have been loaded, newest first. Pages come from the
/// server (Init, GetMoreMail); the events tell the mail screen what changed.
/// </summary>
public partial class MailList
{
	public event Action<AbstractMailEntry, bool> mailAdded;
	public event Action<AbstractMailEntry> mailRemoved;
	public event Action<AbstractMailEntry> mailUpdate;
	public event Action<AbstractMailEntry, bool> mailFavorite;

	/// <summary>The server's cursor: the next page starts below this mail ID.</summary>
	public long LowerMailId;

	private MailCategory _category;
	private List<AbstractMailEntry> _mails = new List<AbstractMailEntry>();

	public MailList(MailCategory category)
	{
		_category = category;
	}

	public MailCategory MailCategory
	{
		get { return _category; }
	}

	public int LoadedCount
	{
		get { return _mails.Count; }
	}

	/// <summary>A copy of the loaded mails, highest mail ID first.</summary>
	public List<AbstractMailEntry> GetMail()
	{
		return new List<AbstractMailEntry>(_mails);
	}

	public long GetUnreadedCount()
	{
		long count = 0;
		for (int i = 0; i < _mails.Count; i++)
		{
			if (!_mails[i].isRead)
				count++;
		}
		return count;
	}

	public AbstractMailEntry GetMailById(long mailID)
	{
		for (int i = 0; i < _mails.Count; i++)
		{
			if (_mails[i].mailID == mailID)
				return _mails[i];
		}
		return null;
	}

	/// <summary>Puts the mail in its place by mail ID, or updates the one already there.</summary>
	public void AddMail(AbstractMailEntry mail, bool fromLoad)
	{
		AbstractMailEntry old = GetMailById(mail.mailID);
		if (old != null)
		{
			_mails[_mails.IndexOf(old)] = mail;
			if (mailUpdate != null)
				mailUpdate(mail);
			return;
		}
		int index = 0;
		while (index < _mails.Count && _mails[index].mailID > mail.mailID)
			index++;
		_mails.Insert(index, mail);
		if (mailAdded != null)
			mailAdded(mail, fromLoad);
	}

	public void RemoveMail(long mailID, bool notify)
	{
		AbstractMailEntry mail = GetMailById(mailID);
		if (mail == null)
			return;
		_mails.Remove(mail);
		if (notify && mailRemoved != null)
			mailRemoved(mail);
	}

	public void UpdateMail(AbstractMailEntry mail)
	{
		if (mailUpdate != null)
			mailUpdate(mail);
	}

	public void FavoriteMail(AbstractMailEntry mail, bool favorite)
	{
		if (mailFavorite != null)
			mailFavorite(mail, favorite);
	}

	/// <summary>Forgets every loaded mail, so the next page starts from the newest.</summary>
	public void Clear()
	{
		_mails.Clear();
		LowerMailId = 0;
	}
}
