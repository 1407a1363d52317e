/*
 * Builds and keeps the slot rows for one rally. SetData clears old rows and creates new ones: for
 * an attack rally, numbered rows for each joined march, then Data.EmptySlot open rows, then one
 * locked row; for a reinforcement, one row per march sorted by start time. It subscribes to a
 * per-second tick and to rally and march table events. A rally change only sets a flag and the
 * rebuild runs in the next Update, a march change refills just the matching row, and removal of
 * the rally returns to the previous dialog.
 */
using System;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class AllianceRallySlotContainer : MonoBehaviour {
	public AllianceRallySlotItem itemPrefab;
	public UIScrollView scroll;
	public UITable tabel;

	private List<AllianceRallySlotItem> items = new List<AllianceRallySlotItem>();
	/// <summary>
	/// Keyed by march id and filled only for attack rallies; Dictionary.Add throws on a duplicate
	/// march id.
	/// </summary>
	private Dictionary<long, AllianceRallySlotItem> itemsDic = new Dictionary<long, AllianceRallySlotItem>();
	/// <summary>
	/// Open rows in slot order, handed out by GetEmptyItem.
	/// </summary>
	private Queue<AllianceRallySlotItem> emptyItems = new Queue<AllianceRallySlotItem>();
	/// <summary>
	/// Makes SetData do nothing once the component is being destroyed.
	/// </summary>
	private bool isDestroy = false;

	private bool needRefresh = false;

	void OnDestroy()
	{
		isDestroy = true;
	}

	private RallyInfoData Data { get; set; }

	public void SetData(RallyInfoData data)
	{
		this.Data = data;
		// Cleared before the destroy check, so a pending rebuild is dropped even when nothing is
		// built.
		needRefresh = false;
		if(isDestroy) return;
		Clear ();
		List<MarchData> marchList = Data.MarchList;
		if (!Data.IsDefense) {
			int index = 0;
			for(var i = 0;i < marchList.Count;i++)
			{
				// Numbering starts at 1 and runs on across joined, open and locked rows: 3 marches
				// and 2 open slots give rows 1-3, then 4-5, then locked row 6.
				index ++;
				AllianceRallySlotItem item = GetItem ();
				item.OnOpenCallBackDelegate = OnOpenHandler;
				item.SetData(index, marchList[i].marchId, Data);
				items.Add(item);
				itemsDic.Add(marchList[i].marchId, item);
			}
			long emptyCount = Data.EmptySlot;
			for(var i = 0; i < emptyCount;i++)
			{
				index++;
				AllianceRallySlotItem item = GetItem ();
				item.Empty(index,Data);
				items.Add(item);
				emptyItems.Enqueue(item);
			}
			AllianceRallySlotItem lockItem = GetItem();
			index++;
			lockItem.Lock(index,Data);
			items.Add(lockItem);

		} else {
			// Sorts Data.MarchList in place, earliest start first.
			marchList.Sort (CompareByTime);
			for (int i = 0; i < marchList.Count; i++) {
				AllianceRallySlotItem item = GetItem ();
				items.Add (item);
				item.OnOpenCallBackDelegate = OnOpenHandler;
				item.SetData (i + 1 , marchList [i].marchId, Data);
			}
		}
		tabel.Reposition ();

		// The scroll reset is delayed so it runs after the table has placed the new rows.
		Utils.ExecuteInSecs (0.01f, delegate() {
			scroll.ResetPosition();
		});

		AddEventHandler ();
	}

	private int CompareByTime(MarchData a, MarchData b)
	{
		return a.startTime.CompareTo(b.startTime);
	}

	private void AddEventHandler()
	{
		// Unsubscribes first so repeated SetData calls never register a handler twice.
		RemoveEventHandler ();
		Oscillator.Instance.secondEvent += RefreshUI;
		DBManager.inst.DB_Rally.onRallyDataChanged += RallyDataChanged;
		DBManager.inst.DB_Rally.onRallyTargetDataRemove += OnRallyDataRemove;
		DBManager.inst.DB_March.onDataChanged += OnMarchDataChanged;
	}

	private void OnRallyDataRemove(long rallyId)
	{
		if(rallyId == Data.DataID)
		{
			RemoveEventHandler();
			UIManager.inst.BackToPreDlg(null, null);
		}
	}

	/// <summary>
	/// Several rally change events in one frame lead to a single Reset and SetData, since SetData
	/// clears the flag.
	/// </summary>
	void Update()
	{
		if(needRefresh)
		{
			Data.Reset ();
			SetData (Data);
		}
	}

	private void RallyDataChanged(long rally_id)
	{
		if (Data.DataID == rally_id)
		{
			needRefresh = true;
		}
	}

	private void OnMarchDataChanged(long marchID)
	{
		for (var i = 0; i < items.Count; i++)	{
			AllianceRallySlotItem item = items[i];
			// Only the first row with a matching id is refilled; open rows have MarchID 0.
			if (item.MarchID == marchID) {
				item.SetData (marchID, Data);
				break;
			}
		}
	}

	private void RefreshUI(int time)
	{
		for (int i = 0; i < items.Count; i++) {
			items [i].Refresh ();
		}


	}

	/// <summary>
	/// Handlers are attached again only through SetData.
	/// </summary>
	void OnDisable()
	{
		RemoveEventHandler ();
	}

	private void RemoveEventHandler()
	{
		// Skipped when the engine is not ready, and the tick is detached only while Oscillator is
		// available.
		if (GameEngine.IsReady ()) {
			if (Oscillator.IsAvailable) {
				Oscillator.Instance.secondEvent -= RefreshUI;
			}
			DBManager.inst.DB_Rally.onRallyDataChanged -= RallyDataChanged;
			DBManager.inst.DB_Rally.onRallyTargetDataRemove -= OnRallyDataRemove;
			DBManager.inst.DB_March.onDataChanged -= OnMarchDataChanged;
		}
	}

	private void OnOpenHandler()
	{
		tabel.repositionNow = true;
		tabel.Reposition ();
	}

	private AllianceRallySlotItem GetEmptyItem()
	{
		if (emptyItems.Count > 0) {
			return emptyItems.Dequeue();
		}
		return null;
	}


	private AllianceRallySlotItem GetItem()
	{
		// Every row is a fresh clone of the prefab under the table, so rows are not reused between
		// rebuilds.
		GameObject gob = Utils.DuplicateGOB (itemPrefab.gameObject, tabel.transform);
		AllianceRallySlotItem item = gob.GetComponent<AllianceRallySlotItem> ();
		NGUITools.SetActive (gob, true);
		return item;
	}

	public void Clear()
	{
		itemsDic.Clear();
		RemoveEventHandler ();
		for(var i = 0; i < items.Count;i++)
		{
			items[i].Clear();
			NGUITools.SetActive(items[i].gameObject, false);
			// Rows are hidden and moved under the container before Destroy is called.
			items[i].transform.parent = transform;
			GameObject.Destroy(items[i].gameObject);
		}
		items.Clear();
	}
}
