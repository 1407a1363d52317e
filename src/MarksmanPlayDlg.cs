/*
 * The lucky archer's shooting screen, opened by MarksmanPayload.ShowFirstMarksmanScene while a
 * round runs. It shows the arrows held and what the next shot costs, and the board's rewards (one
 * MarksmanRewardItemRenderer a reward, an opened one covered). Tapping an unopened reward shoots it
 * (casino:luckyOpen with its index); with too few arrows the get-more popup opens instead. Batch
 * shoots the rest (casino:luckyBatchOpen) and reloads the state. When the round is over the record
 * of what it won opens and the screen goes back to picking a group.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class MarksmanPlayDlg : Dialog
{
	public UITexture propsTexture;
	public UILabel propsText;
	public UILabel shotCostText;
	public UIScrollView scrollView;
	public UITable table;
	public GameObject itemPrefab;
	public GameObject itemRoot;

	private List<MarksmanRewardItemRenderer> _items = new List<MarksmanRewardItemRenderer>();
	private GameObjectPool _itemPool = new GameObjectPool();

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		_itemPool.Initialize(itemPrefab, itemRoot);
		MarksmanPayload.Instance.onMarksmanDataUpdated += UpdateUI;
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		MarksmanPayload.Instance.onMarksmanDataUpdated -= UpdateUI;
		ClearData();
	}

	public void OnHelpButtonClicked()
	{
		MarksmanPayload.Instance.ShowMarksmanHelp();
	}

	public void OnRecordButtonClicked()
	{
		MarksmanPayload.Instance.ShowRecordScene();
	}

	public void OnBatchButtonClicked()
	{
		MarksmanPayload.Instance.OpenBatchMarksman((bool ret, object data) =>
		{
			if (ret)
			{
				MarksmanPayload.Instance.RequestServerData(OnShot);
			}
		});
	}

	public void OnRewardClicked(MarksmanRewardItemRenderer item)
	{
		if (item.RewardData.RewardOpenedStep > 0)
			return;
		if (!MarksmanPayload.Instance.IsPropsEnough)
		{
			MarksmanPayload.Instance.ShowPropsNotEnoughConfirm();
			return;
		}
		MarksmanPayload.Instance.OpenMarksmanByIndex(item.RewardData.RewardIndex, OnShot);
	}

	private void OnShot(bool ret, object data)
	{
		if (ret && MarksmanPayload.Instance.TempMarksmanData.OncePlayFinished)
		{
			MarksmanPayload.Instance.ShowRecordScene();
			UIManager.inst.CloseDlg();
			MarksmanPayload.Instance.ShowMarksmanPickScene();
		}
	}

	private void UpdateUI()
	{
		MarksmanData data = MarksmanPayload.Instance.TempMarksmanData;
		propsText.text = Utils.FormatThousands(data.PropsCount.ToString());
		shotCostText.text = MarksmanPayload.Instance.NeedPropsCount2Shot.ToString();
		shotCostText.color = MarksmanPayload.Instance.IsPropsEnough ? Color.white : Color.red;
		MarksmanPayload.Instance.FeedMarksmanTexture(propsTexture, data.PropsImagePath);
		ClearData();
		for (int i = 0; i < data.RewardDataList.Count; i++)
		{
			GameObject obj = _itemPool.AddChild(itemRoot);
			obj.name = "Reward_" + data.RewardDataList[i].RewardIndex;
			obj.SetActive(true);
			MarksmanRewardItemRenderer item = obj.GetComponent<MarksmanRewardItemRenderer>();
			item.SetData(data.RewardDataList[i], MarksmanData.RewardType.PICK);
			UIEventListener.Get(obj).onClick = go => OnRewardClicked(item);
			_items.Add(item);
		}
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
	}

	private void ClearData()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].gameObject.SetActive(false);
			_itemPool.Release(_items[i].gameObject);
		}
		_items.Clear();
	}
}
