using System;

/// <summary>Loading the list's pages from the server.</summary>
public partial class MailList
{
	/// <summary>Loads the first page unless mails are loaded already; callBack runs after.</summary>
	public void Init(Action callBack)
	{
		if (LoadedCount > 0)
		{
			if (callBack != null)
				callBack();
			return;
		}
		GetMoreMail(callBack, false, true);
	}

	/// <summary>
	/// Asks for the page below LowerMailId; reload forgets the loaded mails first, so the list
	/// starts again from the newest.
	/// </summary>
	public void GetMoreMail(Action callBack, bool reload, bool blockScreen)
	{
		if (reload)
			Clear();
		MailAPI api = PlayerData.inst.mail.API;
		if (_category == MailCategory.Favorite)
			api.GetFavList(LowerMailId, callBack, blockScreen);
		else
			api.GetList(LowerMailId, (int)_category, callBack, blockScreen);
	}
}
