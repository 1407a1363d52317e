/*
 * The daily activities popup, opened (with no parameter) by the lucky draw's and the dice's free
 * reward popups once the daily quests are refreshed. It shows today's activity points and lists
 * the player's daily quests as QuestItemRenderer rows (progress, claim or go-to), redrawn when a
 * quest row or the points change.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class DailyActiviesPopup : Popup
{
	public UILabel pointText;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject itemPrefab;

	private List<QuestItemRenderer> _items = new List<QuestItemRenderer>();
	private GameObjectPool _itemPool = new GameObjectPool();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_itemPool.Initialize(itemPrefab, gameObject);
		DBManager.inst.DB_Quest.onDataChanged += OnQuestChanged;
		DBManager.inst.DB_Quest.onDataRemoved += OnQuestChanged;
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		DBManager.inst.DB_Quest.onDataChanged -= OnQuestChanged;
		DBManager.inst.DB_Quest.onDataRemoved -= OnQuestChanged;
		ClearData();
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void OnQuestChanged(long questId)
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		pointText.text = Utils.FormatThousands(DBManager.inst.DB_DailyActives.CurrentPoint.ToString());
		ClearData();
		List<QuestData2> quests = DBManager.inst.DB_Quest.DailyQuests;
		for (int i = 0; i < quests.Count; i++)
		{
			GameObject go = _itemPool.AddChild(grid.gameObject);
			go.SetActive(true);
			QuestItemRenderer itemRenderer = go.GetComponent<QuestItemRenderer>();
			itemRenderer.SetData(quests[i].QuestID);
			_items.Add(itemRenderer);
		}
		grid.Reposition();
		scrollView.ResetPosition();
	}

	private void ClearData()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].Clear();
			_items[i].gameObject.SetActive(false);
			_itemPool.Release(_items[i].gameObject);
		}
		_items.Clear();
	}
}
