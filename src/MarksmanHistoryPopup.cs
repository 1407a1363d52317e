/*
 * Shows the reward history as a scrolling grid, with one row for each entry in the shared marksman
 * data's reward list, drawn in record mode. Showing the popup sets up the row pool and builds the
 * rows. Hiding it, and every rebuild, first returns all rows to the pool, so rows never pile up.
 */
using UI;
using UnityEngine;
using System.Collections.Generic;


public class MarksmanHistoryPopup : Popup
{
	public UIScrollView scrollView;
	public UIGrid 		grid;
	public GameObject 	itemPrefab;
	public GameObject 	itemRoot;

	private Dictionary<int, MarksmanRewardItemRenderer> _itemDict = new Dictionary<int, MarksmanRewardItemRenderer>();
	private GameObjectPool _itemPool = new GameObjectPool();

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);

		// The pool needs its prefab and root before CreateItemRenderer can draw rows from it.
		_itemPool.Initialize(itemPrefab, itemRoot);
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam = null)
	{
		base.OnHide(orgParam);
		ClearData();
	}

	public void OnCloseButtonClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void UpdateUI()
	{
		ClearData();

		List<MarksmanData.RewardData> data = MarksmanPayload.Instance.TempMarksmanData.RewardDataList;
		if (data != null)
		{
			for (int i = 0; i < data.Count; i++)
			{
				MarksmanRewardItemRenderer renderer = CreateItemRenderer(data[i], MarksmanData.RewardType.RECORD);
				// Keys are list indexes, so they are unique within one build.
				_itemDict.Add(i, renderer);
			}
		}
		Reposition();
	}

	private void ClearData()
	{
		foreach (KeyValuePair<int, MarksmanRewardItemRenderer> pair in _itemDict)
		{
			GameObject itemObj = pair.Value.gameObject;
			itemObj.SetActive(false);
			_itemPool.Release(itemObj);
		}
		_itemDict.Clear();
		_itemPool.Clear();
	}

	private void Reposition()
	{
		grid.repositionNow = true;
		grid.Reposition();
		scrollView.ResetPosition();
		// Turning the scroll view's object off and then on runs its Unity disable and enable
		// callbacks after the position reset.
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}

	private MarksmanRewardItemRenderer CreateItemRenderer(MarksmanData.RewardData rewardData, MarksmanData.RewardType rewardType)
	{
		GameObject obj = _itemPool.AddChild(grid.gameObject);
		obj.SetActive(true);
		MarksmanRewardItemRenderer rd = obj.GetComponent<MarksmanRewardItemRenderer>();
		rd.SetData(rewardData, rewardType);
		return rd;
	}
}
