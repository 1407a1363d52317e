/*
 * The results of ten dice rolls: one reward slot per result. Closing it runs onTenWinFinished;
 * the play-again button closes it the same way and then rolls ten again (onPlayTenDice).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DiceTenWinPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public List<DiceData.RewardData> rewardDataList;
		public Action onTenWinFinished;
		public Action onPlayTenDice;
	}

	public UIGrid grid;
	public UIScrollView scrollView;
	public GameObject itemPrefab;
	public GameObject itemRoot;

	private Parameter param;
	private List<GameObject> slots = new List<GameObject>();
	private GameObjectPool itemPool = new GameObjectPool();

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		param = orgParam as Parameter;
		itemPool.Initialize(itemPrefab, itemRoot);
		// Releases any slots still out from an earlier show before the new rewards are laid out.
		ClearData();
		for (int i = 0; i < param.rewardDataList.Count; i++)
		{
			// Each reward entry gets one pooled slot parented under the grid.
			GameObject go = itemPool.AddChild(grid.gameObject);
			go.SetActive(true);
			go.GetComponent<DiceRewardSlot>().SetData(param.rewardDataList[i]);
			slots.Add(go);
		}
		grid.repositionNow = true;
		grid.Reposition();
		// Layout comes first, so the scroll view resets against the final size of the grid.
		scrollView.ResetPosition();
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ClearData();
	}

	/// <summary>
	/// Slots are hidden and handed back to the pool so the next show can reuse them.
	/// </summary>
	private void ClearData()
	{
		for (int i = 0; i < slots.Count; i++)
		{
			slots[i].SetActive(false);
			itemPool.Release(slots[i]);
		}
		slots.Clear();
	}

	public void OnCloseBtnPressed()
	{
		UI.UIManager.inst.ClosePopup(ID);
		// The popup is asked to close before the finished callback runs.
		if (param.onTenWinFinished != null)
			param.onTenWinFinished();
	}

	public void OnPlayTenBtnPressed()
	{
		// The play-again path runs onTenWinFinished first and then onPlayTenDice, because closing
		// fires its own callback.
		OnCloseBtnPressed();
		if (param.onPlayTenDice != null)
			param.onPlayTenDice();
	}
}
