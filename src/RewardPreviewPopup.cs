/*
 * Shows the rewards of a claimable prize (item id and count each) under a title. Reason tells why
 * it cannot be claimed; an empty Reason enables the claim button, which runs ClaimCallbackHandler
 * and closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardPreviewPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public string Title;
		public List<Reward.RewardsValuePair> AllReward;
		public Action ClaimCallbackHandler;
		public string Reason;
	}

	public UILabel title;
	public UILabel reason;
	public UIButton claimButton;
	public UIGrid grid;
	public UIScrollView scrollView;
	public GameObject itemPrefab;
	public GameObject itemRoot;

	private Parameter param;
	private List<GameObject> items = new List<GameObject>();
	/// <summary>
	/// Icons are released to the pool, not destroyed; items tracks those handed out so ClearData
	/// can return each one.
	/// </summary>
	private GameObjectPool itemPool = new GameObjectPool();

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		param = orgParam as Parameter;
		itemPool.Initialize(itemPrefab, itemRoot);
		UpdateUI();
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		// Hiding returns every icon to the pool.
		ClearData();
	}

	private void UpdateUI()
	{
		// Releases the icons of an earlier run before new ones are added.
		ClearData();
		title.text = param.Title;
		reason.text = param.Reason;
		claimButton.isEnabled = string.IsNullOrEmpty(param.Reason);
		// param must be a Parameter with AllReward set, or this loop throws.
		for (int i = 0; i < param.AllReward.Count; i++)
		{
			ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(param.AllReward[i].internalID);
			// Rewards whose id is not in the item table are skipped, so the grid can hold fewer
			// icons than AllReward has entries.
			if (item == null)
				continue;
			GameObject go = itemPool.AddChild(grid.gameObject);
			go.SetActive(true);
			IconData iconData = new IconData();
			iconData.image = item.ImagePath;
			iconData.contents = new string[] { item.LocName, Utils.FormatThousands(param.AllReward[i].value.ToString()) };
			iconData.Data = item.internalId;
			go.GetComponent<Icon>().FeedData(iconData);
			items.Add(go);
		}
		// The grid is laid out again after its children change, and the scroll view goes back to
		// its start.
		grid.repositionNow = true;
		grid.Reposition();
		scrollView.ResetPosition();
	}

	private void ClearData()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].SetActive(false);
			itemPool.Release(items[i]);
		}
		items.Clear();
	}

	public void OnClaimBtnPressed()
	{
		// The handler runs before the popup closes; the popup closes even when none is set.
		if (param.ClaimCallbackHandler != null)
			param.ClaimCallbackHandler();
		UI.UIManager.inst.ClosePopup(ID);
	}

	public void OnCloseBtnPressed()
	{
		UI.UIManager.inst.ClosePopup(ID);
	}
}
