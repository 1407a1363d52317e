/*
 * The fallen knight event's rewards: a row for each score threshold of the score requirement
 * table, drawn against the player's and the alliance's points of the running siege. Its buttons
 * open the ranking rewards (individual: tab 1, alliance: tab 2), the help text and the past
 * rankings of the player and of the alliance.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class FallenKnightRewardsDetailDlg : Dialog
{
	public UILabel individualScoreLabel;
	public UILabel allianceScoreLabel;
	public UIScrollView scrollView;
	public UITable table;
	public GameObject itemPrefab;
	public GameObject itemRoot;

	private List<FallenKnightScoreReqItemRenderer> items = new List<FallenKnightScoreReqItemRenderer>();
	private GameObjectPool itemPool = new GameObjectPool();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		itemPool.Initialize(itemPrefab, itemRoot);
		ActivityManager.Intance.onActivityDataUpdate += UpdateUI;
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ActivityManager.Intance.onActivityDataUpdate -= UpdateUI;
		ClearData();
	}

	private void UpdateUI()
	{
		ClearData();
		KnightActivityData knight = ActivityManager.Intance.knightData;
		individualScoreLabel.text = string.Format(Utils.XLAT("event_fallen_knight_required_player_points"), knight.score);
		allianceScoreLabel.text = string.Format(Utils.XLAT("event_fallen_knight_required_alliance_points"), knight.allianceScore);
		List<FallenKnightScoreReqInfo> reqList = ConfigManager.inst.DB_FallenKnightScoreReq.GetScoreReqList();
		for (int i = 0; i < reqList.Count; i++)
		{
			GameObject item = itemPool.AddChild(table.gameObject);
			item.SetActive(true);
			FallenKnightScoreReqItemRenderer renderer = item.GetComponent<FallenKnightScoreReqItemRenderer>();
			renderer.SetData(reqList[i], knight.score, knight.allianceScore);
			items.Add(renderer);
		}
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
	}

	private void ClearData()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(false);
			itemPool.Release(items[i].gameObject);
		}
		items.Clear();
		// The rows only ever turn their ticks and crosses on, so each fill starts from new copies.
		itemPool.Clear();
	}

	public void OnIndividualRankRewardsPressed()
	{
		UIManager.inst.OpenPopup("Activity/FallenKnightRewardsPopup", new FallenKnightRewardsPopup.Parameter { selectedIndex = 1 });
	}

	public void OnAllianceRankRewardsPressed()
	{
		UIManager.inst.OpenPopup("Activity/FallenKnightRewardsPopup", new FallenKnightRewardsPopup.Parameter { selectedIndex = 2 });
	}

	public void OnHelpPressed()
	{
		UIManager.inst.OpenPopup("Activity/FallenKnightRewardsHelpPopup");
	}

	public void OnIndividualRankHistoryPressed()
	{
		UIManager.inst.OpenPopup("Activity/FallenKnightIndividualRankPopup");
	}

	public void OnAllianceRankHistoryPressed()
	{
		UIManager.inst.OpenPopup("Activity/FallenKnightAllianceRankPopup");
	}
}
