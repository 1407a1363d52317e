/*
 * Lists the alliance's past event rankings, one row per ranking period, with the largest period
 * key first. On show it reads alliance_history from the activity manager's knight data. Each
 * history entry is parsed as a table mapping period keys to ranking lists, and every pair is
 * collected, sorted by numeric key descending, and given a pooled row built with type 0. With no
 * history the no-rank tip shows instead. Rows go back to the pool on hide and before each rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallenKnightAllianceRankPopup : UI.Popup
{
	public UIScrollView scrollView;
	public UITable table;
	public GameObject itemPrefab;
	public GameObject itemRoot;
	public UILabel noRankTipInfo;

	private Dictionary<string, FallenKnightRankListItemRenderer> itemDict = new Dictionary<string, FallenKnightRankListItemRenderer>();
	private GameObjectPool itemPool = new GameObjectPool();

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		itemPool.Initialize(itemPrefab, itemRoot);
		ShowRankInfoList();
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ClearData();
	}

	public void OnCloseBtnPressed()
	{
		UI.UIManager.inst.ClosePopup(ID, null);
	}

	private void ShowRankInfoList()
	{
		ClearData();
		ArrayList historyList = new ArrayList();
		Hashtable history = ActivityManager.Intance.knightData.history;
		int itemIndex = 0;
		List<KeyValuePair<int, ArrayList>> rankTimeList = new List<KeyValuePair<int, ArrayList>>();

		// historyList stays empty unless history has entries; in that case CheckAndParseOrgData
		// fills it from the alliance_history value.
		if (history != null && history.Count > 0)
			DB.DatabaseTools.CheckAndParseOrgData(history["alliance_history"], out historyList);

		if (historyList != null && historyList.Count > 0)
		{
			foreach (object entry in historyList)
			{
				Hashtable rankTable = entry as Hashtable;
				if (rankTable == null)
					continue;

				foreach (object key in rankTable.Keys)
				{
					string rankTimeKey = key.ToString();
					ArrayList rankList = new ArrayList();
					int rankTime = 0;
					// A key that is not an integer leaves rankTime at 0, so that period sorts
					// last.
					int.TryParse(rankTimeKey, out rankTime);
					DB.DatabaseTools.CheckAndParseOrgData(rankTable[rankTimeKey], out rankList);
					if (rankList != null)
						rankTimeList.Add(new KeyValuePair<int, ArrayList>(rankTime, rankList));
				}
			}

			rankTimeList.Sort(SortByRankTime);
			for (int i = 0; i < rankTimeList.Count; i++)
			{
				FallenKnightRankListItemRenderer renderer = CreateItemRenderer(0, rankTimeList[i].Value, rankTimeList[i].Key.ToString());
				// The running index is appended so that equal period keys from different history
				// entries stay distinct: two periods keyed 1500 become 15000 and 15001.
				itemDict.Add(rankTimeList[i].Key.ToString() + itemIndex++, renderer);
			}
		}
		else
		{
			noRankTipInfo.gameObject.SetActive(true);
		}
		Reposition();
	}

	private FallenKnightRankListItemRenderer CreateItemRenderer(int type, ArrayList rankList, string rankTime)
	{
		GameObject item = itemPool.AddChild(table.gameObject);
		item.SetActive(true);
		FallenKnightRankListItemRenderer renderer = item.GetComponent<FallenKnightRankListItemRenderer>();
		renderer.SetData(type, rankList, rankTime);
		return renderer;
	}

	private void ClearData()
	{
		foreach (KeyValuePair<string, FallenKnightRankListItemRenderer> pair in itemDict)
		{
			GameObject item = pair.Value.gameObject;
			item.SetActive(false);
			itemPool.Release(item);
		}
		itemDict.Clear();
		itemPool.Clear();
	}

	/// <summary>
	/// The table is laid out before the scroll view resets. Switching the scroll view off and on
	/// then re-runs its Unity disable and enable handlers after layout.
	/// </summary>
	private void Reposition()
	{
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}

	/// <summary>
	/// A larger key returns -1 and so comes first, giving descending order.
	/// </summary>
	private int SortByRankTime(KeyValuePair<int, ArrayList> a, KeyValuePair<int, ArrayList> b)
	{
		if (a.Key > b.Key)
			return -1;
		if (a.Key == b.Key)
			return 0;
		return 1;
	}
}
