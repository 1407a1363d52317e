/*
 * Lists the player's own past event rankings, one row per ranking period, with the largest period
 * key first. The data comes from user_history in the activity manager's knight data. Every period
 * key and ranking list found in the history entries becomes a pooled row built with type 1. When
 * the history is empty the no-rank tip is shown. Rows are released to the pool on hide and before
 * rebuilding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallenKnightIndividualRankPopup : UI.Popup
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

		// CheckAndParseOrgData fills historyList from user_history only when history exists and
		// has entries.
		if (history != null && history.Count > 0)
			DB.DatabaseTools.CheckAndParseOrgData(history["user_history"], out historyList);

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
					// Non-numeric period keys parse as 0 and end up at the bottom of the list.
					int.TryParse(rankTimeKey, out rankTime);
					DB.DatabaseTools.CheckAndParseOrgData(rankTable[rankTimeKey], out rankList);
					if (rankList != null)
						rankTimeList.Add(new KeyValuePair<int, ArrayList>(rankTime, rankList));
				}
			}

			rankTimeList.Sort(SortByRankTime);
			for (int i = 0; i < rankTimeList.Count; i++)
			{
				FallenKnightRankListItemRenderer renderer = CreateItemRenderer(1, rankTimeList[i].Value, rankTimeList[i].Key.ToString());
				// The appended counter keeps dictionary keys unique when two entries share a
				// period key, e.g. 1500 at index 0 and 1 gives 15000 and 15001.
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
	/// Lays out the table first, then resets the scroll view. The off-and-on toggle re-triggers the
	/// scroll view's Unity disable and enable handlers with the new layout.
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
	/// Returns -1 when a has the larger key, so newer keys are listed first.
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
