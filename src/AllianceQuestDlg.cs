/*
 * The alliance tab of the quest dialog. StartLoadAllainceQuest asks the server for the player's
 * alliance quests, keeps them in the local timer quest table and lists them: one pooled row per
 * quest with its name (the quest id when the quest table has no row) and, while it runs, the time
 * left. With no quest the empty tip shows. Clear gives the rows back to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class AllianceQuestDlg : MonoBehaviour
{
	public UIGrid grid;
	public GameObject itemPrefab;
	public UILabel emptyTip;

	private GameObjectPool _itemPool = new GameObjectPool();
	private List<GameObject> _items = new List<GameObject>();
	private bool _poolReady;

	public void StartLoadAllainceQuest()
	{
		RequestManager.inst.SendRequest(ServerConst.str_quest_method_loadAllianceQuest, null, delegate (bool ret, object data)
		{
			if (!ret || this == null)
				return;
			Hashtable result = data as Hashtable;
			if (result != null)
				DBManager.inst.DB_Local_TimerQuest.UpdateDatas(result[ServerConst.str_quest_param_quests], NetServerTime.inst.ServerTimestamp);
			ShowQuests();
		}, true);
	}

	private void ShowQuests()
	{
		Clear();
		if (!_poolReady)
		{
			_itemPool.Initialize(itemPrefab, grid.gameObject);
			_poolReady = true;
		}
		List<TimerQuestData> quests = DBManager.inst.DB_Local_TimerQuest.GetQuests();
		for (int i = 0; i < quests.Count; i++)
		{
			GameObject item = _itemPool.AddChild(grid.gameObject);
			item.SetActive(true);
			item.GetComponentInChildren<UILabel>().text = GetQuestText(quests[i]);
			_items.Add(item);
		}
		NGUITools.SetActive(emptyTip.gameObject, quests.Count == 0);
		grid.repositionNow = true;
		grid.Reposition();
	}

	private string GetQuestText(TimerQuestData quest)
	{
		AllianceQuestInfo info = ConfigManager.inst.DB_AllianceQuest != null ? ConfigManager.inst.DB_AllianceQuest.GetData(quest.QuestId) : null;
		string name = info != null && !string.IsNullOrEmpty(info.locName) ? info.LocName : quest.QuestId.ToString();
		long left = quest.LeftTime();
		return left > 0 ? name + " " + Utils.FormatTime(left, true, false, true) : name;
	}

	public void Clear()
	{
		for (int i = 0; i < _items.Count; i++)
		{
			_items[i].SetActive(false);
			_itemPool.Release(_items[i]);
		}
		_items.Clear();
	}
}
