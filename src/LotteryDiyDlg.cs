using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// What the custom lottery's pick and draw screens share: the event's title and time left (kept
/// current every second), the reward rows pooled from itemPrefab and redrawn by UpdateUI (named
/// after their reward: Reward_id in a rank's pool, Picked_id once picked or on the board), and the
/// history button.
/// </summary>
public abstract class LotteryDiyDlg : Dialog
{
	public UILabel titleText;
	public UILabel remainTimeText;
	public GameObject itemPrefab;

	private GameObjectPool _itemPool = new GameObjectPool();
	private List<LotteryDiyItemRenderer> _items = new List<LotteryDiyItemRenderer>();

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		_itemPool.Initialize(itemPrefab, gameObject);
		Oscillator.Instance.secondEvent += OnSecondEvent;
		OnSecondEvent(0);
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecondEvent;
		}
		ClearData();
	}

	public void OnHistoryButtonClicked()
	{
		UIManager.inst.OpenPopup("LotteryDiy/LotteryDiyHistoryPopup");
	}

	private void OnSecondEvent(int time)
	{
		long remainSecond = LotteryDiyPayload.Instance.LotteryData.EndTime - NetServerTime.inst.ServerTimestamp;
		remainTimeText.text = Utils.FormatTime(remainSecond, true, false, true);
	}

	protected virtual void UpdateUI()
	{
		titleText.text = Utils.XLAT(LotteryDiyPayload.Instance.LotteryData.Title);
		ClearData();
	}

	/// <summary>A tap on a reward row of the screen.</summary>
	protected abstract void OnItemTapped(LotteryDiyBaseData.RewardData rewardData, LotteryDiyPayload.LotteryArea lotteryArea, Vector3 itemPosition);

	protected LotteryDiyItemRenderer CreateItemRenderer(LotteryDiyBaseData.RewardData rewardData, LotteryDiyPayload.LotteryArea lotteryArea, GameObject parent)
	{
		GameObject go = _itemPool.AddChild(parent);
		go.name = (lotteryArea == LotteryDiyPayload.LotteryArea.LEFT ? "Reward_" : "Picked_") + rewardData.id;
		go.SetActive(true);
		LotteryDiyItemRenderer itemRenderer = go.GetComponent<LotteryDiyItemRenderer>();
		itemRenderer.SetData(rewardData, lotteryArea);
		itemRenderer.onItemTipsDisplay += OnItemTapped;
		_items.Add(itemRenderer);
		return itemRenderer;
	}

	private void ClearData()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].onItemTipsDisplay -= OnItemTapped;
			_items[i].gameObject.SetActive(false);
			_itemPool.Release(_items[i].gameObject);
		}
		_items.Clear();
	}
}
