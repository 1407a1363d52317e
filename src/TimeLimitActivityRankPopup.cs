/*
 * Ranking of a time-limit event: the stage ranking (isStepRank) or the overall one. On show it asks
 * the server for the ranking of the event and lists the players by score, highest first, with the
 * player's own place above the list. An empty reply shows the no-rank tip.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class TimeLimitActivityRankPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public bool isStepRank;
		public ActivityBaseData data;
	}

	public UILabel title;
	public UILabel individualRank;
	public UILabel noRankTipInfo;
	public UIScrollView scrollView;
	public UITable table;
	public GameObject itemPrefab;
	public GameObject itemRoot;

	private Parameter param;
	private List<AllianceBossRankingItemRenderer> items = new List<AllianceBossRankingItemRenderer>();
	private GameObjectPool itemPool = new GameObjectPool();

	/// <summary>
	/// Set by Unity's OnDestroy, so a reply that comes after the popup is gone is dropped.
	/// </summary>
	private bool isDestroy = false;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		param = orgParam as Parameter;
		itemPool.Initialize(itemPrefab, itemRoot);
		title.text = Utils.XLAT(param.isStepRank ? "event_stage_rankings_name" : "event_overall_ranking_name");
		LoadRank();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ClearData();
	}

	void OnDestroy()
	{
		isDestroy = true;
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void LoadRank()
	{
		ClearData();
		individualRank.text = string.Empty;
		Hashtable postData = new Hashtable();
		postData.Add("activity_id", param.data.ActivityId);
		postData.Add("type", param.isStepRank ? "round" : "total");
		RequestManager.inst.SendRequest("activity:getRankList", postData, OnRankLoaded);
	}

	/// <summary>
	/// The reply maps user id to score.
	/// </summary>
	private void OnRankLoaded(bool success, object data)
	{
		if (isDestroy || !success)
			return;
		Hashtable ht = data as Hashtable;
		List<KeyValuePair<long, long>> scores = new List<KeyValuePair<long, long>>();
		if (ht != null)
		{
			foreach (DictionaryEntry entry in ht)
			{
				long uid = 0;
				long score = 0;
				long.TryParse(entry.Key.ToString(), out uid);
				long.TryParse(entry.Value.ToString(), out score);
				scores.Add(new KeyValuePair<long, long>(uid, score));
			}
		}
		scores.Sort(SortByScore);
		noRankTipInfo.gameObject.SetActive(scores.Count == 0);
		int rankTime = (int)param.data.StartTime;
		for (int i = 0; i < scores.Count; i++)
		{
			int rank = i + 1;
			GameObject item = itemPool.AddChild(table.gameObject);
			item.SetActive(true);
			AllianceBossRankingItemRenderer renderer = item.GetComponent<AllianceBossRankingItemRenderer>();
			renderer.SetData(rank, scores[i].Key, scores[i].Value, rankTime);
			items.Add(renderer);
			if (scores[i].Key == PlayerData.inst.uid)
			{
				individualRank.text = string.Format(Utils.XLAT("event_rank_num"), rank);
			}
		}
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
	}

	private int SortByScore(KeyValuePair<long, long> a, KeyValuePair<long, long> b)
	{
		return b.Value.CompareTo(a.Value);
	}

	private void ClearData()
	{
		for (int i = 0; i < items.Count; i++)
		{
			GameObject item = items[i].gameObject;
			item.SetActive(false);
			itemPool.Release(item);
		}
		items.Clear();
		itemPool.Clear();
	}
}
