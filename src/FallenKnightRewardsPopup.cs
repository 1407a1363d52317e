/*
 * Lists the reward tiers of one ranking tab. OnShow reads the selected tab index from its
 * Parameter. It then pulls the full rank reward table and creates a pooled row for each entry
 * whose Type matches that tab, releasing earlier rows first.
 */
using System.Collections.Generic;
using UnityEngine;

public class FallenKnightRewardsPopup : UI.Popup
{
	public UIScrollView scrollView;
	public UITable table;
	public GameObject itemPrefab;
	public GameObject itemRoot;

	/// <summary>
	/// -1 matches no tab, so showing the popup after a hide without a Parameter lists nothing.
	/// </summary>
	private int currentSelectedIndex = -1;
	private Dictionary<string, FallenKnightRankRewardItemRenderer> itemDict = new Dictionary<string, FallenKnightRankRewardItemRenderer>();
	private GameObjectPool itemPool = new GameObjectPool();

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		Parameter parameter = orgParam as Parameter;
		if (parameter != null)
			currentSelectedIndex = parameter.selectedIndex;
		itemPool.Initialize(itemPrefab, itemRoot);
		ShowRankRewardContent(currentSelectedIndex);
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		currentSelectedIndex = -1;
	}

	private void ShowRankRewardContent(int currentSelectedIndex)
	{
		ClearData();
		List<FallenKnightRankRewardInfo> rewardList = ConfigManager.inst.DB_FallenKnightRankReward.GetRankRewardList();
		for (int i = 0; i < rewardList.Count; i++)
		{
			// Tab 1 lists Type 0 rewards and tab 2 lists Type 1 rewards; any other index shows an
			// empty list.
			if ((currentSelectedIndex == 1 && rewardList[i].Type == 0) || (currentSelectedIndex == 2 && rewardList[i].Type == 1))
			{
				FallenKnightRankRewardItemRenderer renderer = CreateItemRenderer(rewardList[i]);
				// Rows are keyed by reward ID, and Dictionary.Add throws if two listed rewards
				// share an ID.
				itemDict.Add(rewardList[i].ID, renderer);
			}
		}
		Reposition();
	}

	private void ClearData()
	{
		foreach (KeyValuePair<string, FallenKnightRankRewardItemRenderer> pair in itemDict)
		{
			GameObject item = pair.Value.gameObject;
			item.SetActive(false);
			itemPool.Release(item);
		}
		itemDict.Clear();
		itemPool.Clear();
	}

	private FallenKnightRankRewardItemRenderer CreateItemRenderer(FallenKnightRankRewardInfo info)
	{
		GameObject item = itemPool.AddChild(table.gameObject);
		item.SetActive(true);
		FallenKnightRankRewardItemRenderer renderer = item.GetComponent<FallenKnightRankRewardItemRenderer>();
		renderer.SetData(info);
		return renderer;
	}

	private void Reposition()
	{
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}

	public void OnCloseBtnPressed()
	{
		UI.UIManager.inst.ClosePopup(ID, null);
	}

	public class Parameter : UI.Popup.PopupParameter
	{
		public int selectedIndex;
	}
}
