using System;
using System.Collections;

/// <summary>
/// The wish well's state from the server (the reply of Wishing:loadData and of using a wish-well
/// gem item): the gems waiting in the well to be collected.
/// </summary>
public class WishWellPayload
{
	private static WishWellPayload _instance;

	public static WishWellPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new WishWellPayload();
			}
			return _instance;
		}
	}

	public int gems;

	/// <summary>Raised after every reply taken by Decode.</summary>
	public event Action onWishWellDataUpdated;

	/// <summary>Takes a reply; a reply that is not a table changes nothing.</summary>
	public void Decode(object data)
	{
		Hashtable table = data as Hashtable;
		if (table == null)
		{
			return;
		}
		DB.DatabaseTools.UpdateData(table, "gems", ref gems);
		if (onWishWellDataUpdated != null)
		{
			onWishWellDataUpdated();
		}
	}
}
