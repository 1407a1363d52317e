using System.Collections;
using System.Collections.Generic;
using UI;

/// <summary>
/// The king's royal gifts; receiverId is the player the gift goes to, 0 to choose one. A card
/// (the first-commit WonderGiftItem) for each royal package, with how many were sent already as
/// the king's gift log counts them; the history button opens that log.
/// </summary>
public class WonderGiftDlg : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public long receiverId;
	}

	public UIGrid grid;
	public WonderGiftItem itemTemplate;

	private long _receiverId;
	private List<WonderGiftItem> _items = new List<WonderGiftItem>();

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		_receiverId = param != null ? param.receiverId : 0;
		itemTemplate.gameObject.SetActive(false);
		RequestManager.inst.SendRequest("wonder:loadKingGiftLog", null, (ret, data) =>
		{
			if (this != null)
				UpdateUI(ret ? data as Hashtable : null);
		}, true);
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		Utils.DestroyRows(_items);
	}

	/// <summary>
	/// log: send time -> { sender_name, receiver_name, package_id }, as the history popup reads it.
	/// </summary>
	void UpdateUI(Hashtable log)
	{
		Utils.DestroyRows(_items);
		Dictionary<long, long> sent = new Dictionary<long, long>();
		if (log != null)
		{
			foreach (DictionaryEntry entry in log)
			{
				Hashtable row = entry.Value as Hashtable;
				long packageId = 0;
				if (row != null && row["package_id"] != null && long.TryParse(row["package_id"].ToString(), out packageId))
				{
					long count;
					sent.TryGetValue(packageId, out count);
					sent[packageId] = count + 1;
				}
			}
		}
		foreach (WonderPackageInfo package in ConfigManager.inst.DB_WonderPackage.GetRows())
		{
			WonderGiftItem item = Utils.DuplicateGOB(itemTemplate.gameObject, grid.transform).GetComponent<WonderGiftItem>();
			item.gameObject.SetActive(true);
			long count;
			sent.TryGetValue(package.internalId, out count);
			item.setData(package, count, _receiverId);
			_items.Add(item);
		}
		grid.Reposition();
	}

	public void OnHistoryClick()
	{
		UIManager.inst.OpenPopup("Wonder/WonderGiftHistoryPopup", null);
	}
}
