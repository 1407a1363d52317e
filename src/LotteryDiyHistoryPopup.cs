/*
 * Lists previous draw results as pooled item renderers in a scrolling grid, and shows a tip with
 * an item's name and description when a renderer asks for one. Each show releases the old
 * renderers and their event subscriptions back to the pool before building new ones from the event
 * data, then lays out the grid. The tip hides itself after a delay that restarts on every request.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class LotteryDiyHistoryPopup : Popup {
	public GameObject itemTipsNode;
	public UILabel itemName;
	public UILabel itemDetail;

	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject itemPrefab;
	public GameObject itemRoot;

	private Dictionary<int, LotteryDiyItemRenderer> _itemDict = new Dictionary<int, LotteryDiyItemRenderer>();
	private GameObjectPool _itemPool = new GameObjectPool();

	#region UI_Flow

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		_itemPool.Initialize (itemPrefab, itemRoot);
		ShowLotteryHistoryContent ();
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup (ID);
	}

	/// <summary>
	/// Stopping the running hide coroutine first restarts the 3.5 second timer, so a quick second
	/// tap keeps the tip up for the full time. If the item is unknown the tip is not activated, but
	/// the hide timer still runs.
	/// </summary>
	private void OnItemTipsDisplay(LotteryDiyBaseData.RewardData rewardData, LotteryDiyPayload.LotteryArea lotteryArea, Vector3 itemPosition) {
		if (rewardData == null) {
			return;
		}

		StopCoroutine ("HideItemTips");

		UpdateItemTipsPosition (lotteryArea, itemPosition);

		ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem (rewardData.itemId);
		if (itemInfo != null) {
			itemName.text = itemInfo.LocName;
			itemDetail.text = itemInfo.LocDescription;
			NGUITools.SetActive (itemTipsNode, true);
		}
		StartCoroutine ("HideItemTips");
	}

	/// <summary>
	/// The tip is placed 500 units left of and 25 above the item's position, whichever area is
	/// passed in.
	/// </summary>
	private void UpdateItemTipsPosition(LotteryDiyPayload.LotteryArea lotteryArea, Vector3 itemPosition) {
		float offsetX = -500;
		float offsetY = 25;
		itemTipsNode.transform.localPosition = new Vector3 (itemPosition.x + offsetX, itemPosition.y + offsetY, itemPosition.z);
	}

	IEnumerator HideItemTips () {
		yield return new WaitForSeconds(3.5f);
		NGUITools.SetActive (itemTipsNode, false);
	}

	private void ShowLotteryHistoryContent() {
		ClearData ();

		Dictionary<int, LotteryDiyBaseData.RewardData> rewards = LotteryDiyPayload.Instance.LotteryData.LotteryPrevItemDict;
		if (rewards != null) {			
			// Only keys 1..Count are shown, in order; with keys 1, 2 and 5 the loop checks 1 to 3
			// and shows 1 and 2.
			for (int i = 1; i <= rewards.Count; i++)
			{
				if (rewards.ContainsKey (i))
				{
					LotteryDiyItemRenderer itemRenderer = CreateItemRenderer (rewards[i], LotteryDiyPayload.LotteryArea.RIGHT);
					_itemDict.Add (i, itemRenderer);
				}
			}
		}

		Reposition ();
	}

	/// <summary>
	/// Handlers are removed before release so pooled renderers that are reused do not call this
	/// popup twice.
	/// </summary>
	private void ClearData() {
		foreach (KeyValuePair<int, LotteryDiyItemRenderer> item in _itemDict)
		{
			item.Value.onItemTipsDisplay -= OnItemTipsDisplay;
			GameObject go = item.Value.gameObject;
			go.SetActive (false);
			_itemPool.Release (go);
		}

		_itemDict.Clear ();
		_itemPool.Clear ();
	}
	#endregion

	#region Logic Organize
	private void Reposition()
	{
		grid.repositionNow = true;
		grid.Reposition();
		scrollView.ResetPosition();

		// Turning the scroll view object off and on runs its disable and enable handling again
		// after the new layout.
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}

	private LotteryDiyItemRenderer CreateItemRenderer(LotteryDiyBaseData.RewardData rewardData, LotteryDiyPayload.LotteryArea lotteryArea)
	{
		GameObject go = _itemPool.AddChild(grid.gameObject);
		go.SetActive(true);
		LotteryDiyItemRenderer lotteryDiyItemRenderer = go.GetComponent<LotteryDiyItemRenderer>();
		lotteryDiyItemRenderer.SetData(rewardData, lotteryArea);

		lotteryDiyItemRenderer.onItemTipsDisplay += OnItemTipsDisplay;

		return lotteryDiyItemRenderer;
	}
	#endregion
}
