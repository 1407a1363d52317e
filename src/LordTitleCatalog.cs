/*
 * Drives one node of a two-level title list. A level-1 node is a category that expands into pooled
 * level-2 children, one per title. A level-2 node shows a single title with its icon, quality
 * color and status badges. SetData subscribes the node to user data, title data and a
 * once-per-second tick, all of which redraw it; ClearData unsubscribes it and releases its
 * children. A click toggles expansion, relays out every ancestor table and reports the node
 * through the level-1 OnCurrentCatalogClicked.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LordTitleCatalog : MonoBehaviour
{
	[SerializeField]
	private UILabel _catalogName;

	[SerializeField]
	private UITexture _catalogTexture;

	[SerializeField]
	private UISprite _catalogArrowSprite;

	[SerializeField]
	private UISprite _catalogPickedSprite;

	[SerializeField]
	private GameObject _catalogLockStatus;

	[SerializeField]
	private GameObject _catalogCanUnlockStatus;

	[SerializeField]
	private GameObject _catalogActivatedStatus;

	[SerializeField]
	private GameObject _catalogNewStatus;

	[SerializeField]
	private LordTitleCatalog _parentCatalog;

	[SerializeField]
	private UITable _subcatalogTable;

	[SerializeField]
	private GameObject _subcatalogItemPrefab;

	[SerializeField]
	private GameObject _subcatalogItemRoot;

	private int _catalogLevel;

	private long _catalogId;

	private bool _catalogClicked;

	private Color _catalogOriginColor;

	private Color _catalogClickColor = new Color(0.92156863f, 0.5372549f, 0f);

	/// <summary>
	/// Children are keyed by their index in the priority-sorted title list. Filtered-out titles
	/// leave gaps, so the keys need not be consecutive.
	/// </summary>
	private Dictionary<int, LordTitleCatalog> _catalogItemDict = new Dictionary<int, LordTitleCatalog>();

	private GameObjectPool _itemPool = new GameObjectPool();

	public Action<LordTitleCatalog> OnCurrentCatalogClicked;

	public int CatalogLevel
	{
		get
		{
			return _catalogLevel;
		}
	}

	public long CatalogId
	{
		get
		{
			return _catalogId;
		}
	}

	public LordTitleCatalog ParentCatalog
	{
		get
		{
			return _parentCatalog;
		}
	}

	/// <summary>
	/// Level-2 nodes never count as folded; other levels stay folded until toggled open.
	/// </summary>
	public bool Folded
	{
		get
		{
			if (_catalogLevel == 2)
			{
				return false;
			}
			return !_catalogClicked;
		}
	}

	public string CatalogName
	{
		get
		{
			return _catalogName.text;
		}
	}

	/// <summary>
	/// The label's current color is kept as the original color, with black replaced by white. This
	/// call also subscribes the event handlers.
	/// </summary>
	public void SetData(int catalogLevel, long catalogId)
	{
		_catalogLevel = catalogLevel;
		_catalogId = catalogId;
		_catalogOriginColor = _catalogName.color;
		if (_catalogOriginColor == Color.black)
		{
			_catalogOriginColor = Color.white;
		}
		AddEventHandler();
		UpdateUI();
	}

	public void ClearData()
	{
		RemoveEventHandler();
		ClearCatalogData();
	}

	/// <summary>
	/// Badges: lock while the title is locked; can-unlock while the player holds at least one item
	/// for it; activated when it is unlocked and equals the user's current LordTitle; new according
	/// to the payload.
	/// </summary>
	public void RefreshStatus()
	{
		NGUITools.SetActive(_catalogLockStatus, LordTitlePayload.Instance.IsAvatorLocked(_catalogId));
		NGUITools.SetActive(_catalogCanUnlockStatus, LordTitlePayload.Instance.GetItemCountByAvator(_catalogId) > 0);
		NGUITools.SetActive(_catalogActivatedStatus, !LordTitlePayload.Instance.IsAvatorLocked(_catalogId) && PlayerData.inst.userData.LordTitle == _catalogId);
		NGUITools.SetActive(_catalogNewStatus, LordTitlePayload.Instance.IsAvatorNew(_catalogId));
	}

	/// <summary>
	/// Shows the picked sprite on this node and on every ancestor.
	/// </summary>
	public void SetNameColor()
	{
		if ((bool)_catalogPickedSprite)
		{
			NGUITools.SetActive(_catalogPickedSprite.gameObject, true);
		}
		if (ParentCatalog != null)
		{
			ParentCatalog.SetNameColor();
		}
	}

	/// <summary>
	/// Each click flips the expanded state, and the arrow turns to -90 degrees while open. A
	/// level-1 node reports itself; a level-2 node reports itself through its parent's callback. A
	/// level-2 title with a positive id has its unlocked status set to 0, and its badges are then
	/// refreshed.
	/// </summary>
	public void OnCatalogClicked()
	{
		_catalogClicked = !_catalogClicked;
		if (_catalogArrowSprite != null)
		{
			_catalogArrowSprite.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, _catalogClicked ? (-90f) : 0f));
		}
		if (_catalogClicked && _subcatalogTable != null)
		{
			GenerateSubCatalog();
		}
		else
		{
			ClearCatalogData();
		}
		RepositionCatalog();
		switch (_catalogLevel)
		{
		case 1:
			if (OnCurrentCatalogClicked != null)
			{
				OnCurrentCatalogClicked(this);
			}
			break;
		case 2:
			if (_parentCatalog != null && _parentCatalog.OnCurrentCatalogClicked != null)
			{
				_parentCatalog.OnCurrentCatalogClicked(this);
			}
			break;
		}
		if (_catalogLevel == 2 && _catalogId > 0)
		{
			LordTitlePayload.Instance.SetUnlockedStatus(_catalogId, 0);
			RefreshStatus();
		}
	}

	/// <summary>
	/// Hides the picked sprite only when the stored original color has a nonzero alpha.
	/// </summary>
	public void ResetNameColor()
	{
		if (_catalogOriginColor.a > 0f && (bool)_catalogPickedSprite)
		{
			NGUITools.SetActive(_catalogPickedSprite.gameObject, false);
		}
	}

	/// <summary>
	/// The index is a sorted-list position, so a filtered-out title does nothing: with title 1
	/// hidden, the keys are 0 and 2.
	/// </summary>
	public void SetDefaultSelected(int index)
	{
		if (_catalogItemDict.ContainsKey(index))
		{
			_catalogItemDict[index].OnCatalogClicked();
		}
	}

	public void SetSelected(long lordTitleId)
	{
		if (_catalogItemDict != null)
		{
			foreach (KeyValuePair<int, LordTitleCatalog> item in _catalogItemDict)
			{
				if (item.Value.CatalogId == lordTitleId)
				{
					item.Value.OnCatalogClicked();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Unlocking is tried only when the player holds an unlock item, and the node redraws only
	/// after a successful reply.
	/// </summary>
	public void OnLockMarkClick()
	{
		if (LordTitlePayload.Instance.GetItemCountByAvator(_catalogId) > 0)
		{
			LordTitlePayload.Instance.UnlockAvatorTitle(_catalogId, delegate(bool ret, object data)
			{
				if (ret)
				{
					UpdateUI();
				}
			});
		}
	}

	private void AddEventHandler()
	{
		// Each handler is removed before it is added, so calling SetData again does not subscribe
		// twice.
		DBManager.inst.DB_User.onDataUpdate -= OnUserDataUpdate;
		DBManager.inst.DB_User.onDataUpdate += OnUserDataUpdate;
		LordTitlePayload.Instance.OnLordTitleDataUpdate -= OnLordTitleDataUpdate;
		LordTitlePayload.Instance.OnLordTitleDataUpdate += OnLordTitleDataUpdate;
		Oscillator.Instance.secondEvent -= OnSecond;
		Oscillator.Instance.secondEvent += OnSecond;
	}

	private void RemoveEventHandler()
	{
		DBManager.inst.DB_User.onDataUpdate -= OnUserDataUpdate;
		LordTitlePayload.Instance.OnLordTitleDataUpdate -= OnLordTitleDataUpdate;
		OnCurrentCatalogClicked = null;
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecond;
		}
	}

	private void OnSecond(int time)
	{
		UpdateUI();
	}

	/// <summary>
	/// Only updates for the local player's uid refresh badges, and only the badges of child nodes.
	/// </summary>
	private void OnUserDataUpdate(long uid)
	{
		if (uid == PlayerData.inst.uid)
		{
			foreach (KeyValuePair<int, LordTitleCatalog> item in _catalogItemDict)
			{
				item.Value.RefreshStatus();
			}
		}
	}

	private void OnLordTitleDataUpdate()
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		// Unity's overloaded equality treats a destroyed component as null, so events or callbacks
		// that arrive late return here.
		if (this == null)
		{
			return;
		}
		switch (_catalogLevel)
		{
		case 1:
		{
			LordTitleSortInfo lordTitleSortInfo = ConfigManager.inst.DB_LordTitleSort.Get(_catalogId);
			if (lordTitleSortInfo != null)
			{
				_catalogName.text = lordTitleSortInfo.LocName;
				if (_catalogTexture != null)
				{
					_catalogTexture.mainTexture = null;
				}
			}
			break;
		}
		case 2:
		{
			LordTitleMainInfo lordTitleMainInfo = ConfigManager.inst.DB_LordTitleMain.Get(_catalogId);
			if (lordTitleMainInfo != null)
			{
				// Locked titles use the fixed time suffix and unlocked ones the live suffix, which
				// the per-second tick keeps current.
				_catalogName.text = (!LordTitlePayload.Instance.IsAvatorLocked(_catalogId)) ? (lordTitleMainInfo.LocName + LordTitlePayload.Instance.GetAvatorNameTimeSuffix(_catalogId, false)) : (lordTitleMainInfo.LocName + LordTitlePayload.Instance.GetAvatorNameFixedTimeSuffix(_catalogId));
				EquipmentManager.Instance.ConfigQualityLabelWithColor(_catalogName, lordTitleMainInfo.quality);
				if (_catalogTexture != null)
				{
					MarksmanPayload.Instance.FeedMarksmanTexture(_catalogTexture, lordTitleMainInfo.AvatorIconPath);
				}
			}
			break;
		}
		}
		RefreshStatus();
	}

	/// <summary>
	/// Each child drops its subscriptions and click callback, is deactivated and goes back to the
	/// pool before the dictionary and the pool are cleared.
	/// </summary>
	private void ClearCatalogData()
	{
		foreach (KeyValuePair<int, LordTitleCatalog> item in _catalogItemDict)
		{
			item.Value.ClearData();
			GameObject catalogObject = item.Value.gameObject;
			catalogObject.SetActive(false);
			_itemPool.Release(catalogObject);
		}
		_catalogItemDict.Clear();
		_itemPool.Clear();
	}

	public void RepositionCatalog()
	{
		if (_subcatalogTable != null)
		{
			_subcatalogTable.repositionNow = true;
			_subcatalogTable.Reposition();
		}
		if (_parentCatalog != null)
		{
			_parentCatalog.RepositionCatalog();
		}
	}

	/// <summary>
	/// The pool is initialized with the prefab and root on every call.
	/// </summary>
	private LordTitleCatalog GenerateCatalogSlot(int catalogLevel, long catalogId)
	{
		_itemPool.Initialize(_subcatalogItemPrefab, _subcatalogItemRoot);
		GameObject catalogObject = _itemPool.AddChild(_subcatalogTable.gameObject);
		NGUITools.SetActive(catalogObject, true);
		LordTitleCatalog catalog = catalogObject.GetComponent<LordTitleCatalog>();
		catalog.SetData(catalogLevel, catalogId);
		return catalog;
	}

	private void GenerateSubCatalog()
	{
		ClearCatalogData();
		List<LordTitleMainInfo> titleList = null;
		// Only level-1 nodes have a title list, so other levels produce no children.
		switch (_catalogLevel)
		{
		case 1:
			titleList = ConfigManager.inst.DB_LordTitleMain.GetInfoListBySortId(_catalogId);
			break;
		}
		if (titleList != null)
		{
			titleList.Sort(delegate(LordTitleMainInfo a, LordTitleMainInfo b)
			{
				return a.priority.CompareTo(b.priority);
			});
			for (int i = 0; i < titleList.Count; i++)
			{
				LordTitleMainInfo lordTitleMainInfo = titleList[i];
				// A title is listed only if its id is positive and either it is marked display 1,
				// or the player holds an unlock item for it, has it unlocked, or has it activated.
				if (lordTitleMainInfo.internalId > 0 && (lordTitleMainInfo.display == 1 || LordTitlePayload.Instance.GetItemCountByAvator(lordTitleMainInfo.internalId) > 0 || !LordTitlePayload.Instance.IsAvatorLocked(lordTitleMainInfo.internalId) || LordTitlePayload.Instance.IsAvatorActivated(lordTitleMainInfo.internalId)))
				{
					LordTitleCatalog item = GenerateCatalogSlot(_catalogLevel + 1, titleList[i].internalId);
					_catalogItemDict.Add(i, item);
				}
			}
		}
	}
}
