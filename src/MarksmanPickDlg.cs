/*
 * Drives the group-picking screen: the player's token count and expiry, the refresh price or free
 * refresh, the current reward board, and a collapsible list of reward groups with the chosen
 * group's rare rewards beside it. All figures come from MarksmanPayload's shared state. They are
 * redrawn on open, on every Oscillator second tick, and when item or user rows change. Start and
 * refresh go through CheckPaidUser, which sends locked players to the unlock prompt. Board rows,
 * group rows and rare-reward rows all come from one object pool, which is set to the needed
 * prototype before each row is created.
 */
using UI;
using UnityEngine;
using DB;
using System.Collections.Generic;


public class MarksmanPickDlg : Dialog
{
	public UITexture 	npcTexture;
	public UITexture 	propsTexture;
	public UILabel		propsText;
	public UILabel		propsValidTimeText;
	public UILabel		refreshNeedGoldText;
	public UIButton		paidRefreshButton;
	public UIButton		freeRefreshButton;
	public UIScrollView scrollView;
	public UITable 		table;
	public GameObject 	itemPrefab;
	public GameObject 	itemRoot;

	public UIScrollView pickedScrollView;
	public UITable 		pickedTable;
	public GameObject 	pickedItemPrefab;

	public UIScrollView groupScrollView;
	public UITable		groupTable;
	public MarksmanGroupRenderer topGroupItem;
	public MarksmanGroupRenderer groupItemTemplate;
	public UISprite selectableGroupFrame;
	public UISprite groupItemTemplateArrow;

	/// <summary>
	/// Reused on every tick, so the expiry text is formatted without building a new dictionary.
	/// </summary>
	private Dictionary<string, string> _propsValidTimeParam = new Dictionary<string, string>();
	private Dictionary<int, MarksmanRewardItemRenderer> _itemDict = new Dictionary<int, MarksmanRewardItemRenderer>();
	private Dictionary<int, MarksmanRewardItemRenderer> _itemPickedDict = new Dictionary<int, MarksmanRewardItemRenderer>();
	private Dictionary<int, MarksmanGroupRenderer> _itemGroupDict = new Dictionary<int, MarksmanGroupRenderer>();
	private GameObjectPool _itemPool = new GameObjectPool();
	/// <summary>
	/// The group the player has chosen. It survives collapsing the list, is sent with refreshes,
	/// and is reset only when the dialog closes.
	/// </summary>
	private LuckyArcherGroupInfo _lastPickedGroupInfo = null;
	/// <summary>
	/// Tracks whether the group list is expanded. The header toggles it, and clicking a group
	/// resets it.
	/// </summary>
	private bool _selectableGroupClicked = false;
	/// <summary>
	/// Path of the token texture last loaded, so the once-per-second update reloads the texture
	/// only when the path changes.
	/// </summary>
	private string _propsImagePath = null;	
	/// <summary>
	/// Captured on open so the price label can go back from red to its designed color.
	/// </summary>
	private Color _refreshButtonTextOriginColor;

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		// Must run before UpdateRefreshUI, which may turn the label red.
		_refreshButtonTextOriginColor = refreshNeedGoldText.color;
		// The result is ignored here; the call only raises the unlock prompt for locked players as
		// the dialog opens.
		CheckPaidUser();
		AddEventHandler();
		// Runs the per-second update once right away, so the token figures appear before the first
		// tick.
		OnSecondEvent(0);
		UpdateNpcUI();
		UpdatePropsUI();
		UpdateRefreshUI();
		UpdateUI();
		// Builds the group list to choose the default group and its rare rewards, then removes the
		// rows so the list starts collapsed.
		UpdateLeftUI();
	}
	
	public override void OnClose(UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		RemoveEventHandler();
		refreshNeedGoldText.color = _refreshButtonTextOriginColor;
		ClearData();
		ClearGroupData();
		ClearGroupRewardData();
		// The group choice and the expanded state do not carry over between openings.
		_lastPickedGroupInfo = null;
		_selectableGroupClicked = false;
	}

	public void OnPropsButtonClicked()
	{
		OperationTrace.TraceClickGetMoreButton(name);
		Utils.ShowIAPStore(null);
	}

	public void OnHelpButtonClicked()
	{
		MarksmanPayload.Instance.ShowMarksmanHelp();
	}

	public void OnStartButtonClicked()
	{
		if (!CheckPaidUser())
			return;
		MarksmanPayload.Instance.StartMarksman((bool ret, object data) => 
		{
			if (ret)
			{
				MarksmanPayload.Instance.ShowFirstMarksmanScene();
			}
		});
	}

	public void OnRefreshButtonClicked()
	{
		if (!CheckPaidUser())
			return;
		// With no group chosen, 0 is passed, and the payload leaves it out of the request.
		long groupId = _lastPickedGroupInfo != null ? _lastPickedGroupInfo.internalId : 0;
		MarksmanPayload.Instance.RefreshMarksmanRewards(groupId, false, (bool ret, object data) =>
		{
			if(ret)
			{
				// A refresh may spend gold or a free refresh, so the price and buttons are redrawn
				// along with the board.
				UpdateRefreshUI();
				UpdateUI();
			}
		});
	}

	public void OnSelectableGroupClicked()
	{
		_selectableGroupClicked = !_selectableGroupClicked;
		if(_selectableGroupClicked)
		{
			OnSelectableGroupExpanded();
		}
		else
		{
			OnSelectableGroupCollapsed();
		}
	}

	/** 是否已经是付费玩家 */
	private bool CheckPaidUser() {
		// The flag is returned after the prompt may have opened, so callers simply stop when it is
		// false.
		if (!MarksmanPayload.Instance.TempMarksmanData.CanMarksmanOpen) {
			MarksmanPayload.Instance.ShowUnlockMarksmanScene();
		}
		return MarksmanPayload.Instance.TempMarksmanData.CanMarksmanOpen;
	}

	private void UpdateUI()
	{
		ClearData();
		List<MarksmanData.RewardData> data = MarksmanPayload.Instance.TempMarksmanData.RewardDataList;
		if (data != null)
		{
			for (int i = 0; i < data.Count; i++)
			{
				// Each board row is shown in pick mode and keyed by its list index.
				MarksmanRewardItemRenderer renderer = CreateItemRenderer(data[i], MarksmanData.RewardType.PICK, itemPrefab, itemRoot);
				_itemDict.Add(i, renderer);
			}
		}
		Reposition();
	}

	private void UpdateRefreshUI()
	{
		refreshNeedGoldText.text = Utils.FormatThousands(MarksmanPayload.Instance.RefreshNeedGold.ToString());
		// The price turns red when the player's gold is below it.
		if (PlayerData.inst.userData.currency.gold < MarksmanPayload.Instance.RefreshNeedGold)
		{
			refreshNeedGoldText.color = Color.red;
		}
		else
		{
			refreshNeedGoldText.color = _refreshButtonTextOriginColor;
		}
		// Exactly one of the two refresh buttons is visible at a time.
		NGUITools.SetActive(paidRefreshButton.gameObject, !MarksmanPayload.Instance.IsRefreshFree);
		NGUITools.SetActive(freeRefreshButton.gameObject, MarksmanPayload.Instance.IsRefreshFree);
	}

	private void UpdateNpcUI()
	{
		Utils.SetPortrait(npcTexture,"Texture/STATIC_TEXTURE/tutorial_npc_05");
	}

	private void UpdatePropsUI()
	{
		propsText.text = Utils.FormatThousands(MarksmanPayload.Instance.TempMarksmanData.PropsCount.ToString());
		_propsValidTimeParam.Clear();
		// Remaining time is the expiry timestamp minus the current server time.
		_propsValidTimeParam.Add("0", Utils.FormatTime(MarksmanPayload.Instance.TempMarksmanData.PropsValidTime - NetServerTime.inst.ServerTimestamp, true, false, true));
		propsValidTimeText.text = I2.Loc.ScriptLocalization.GetWithPara("tavern_lucky_archer_expires_num", _propsValidTimeParam, true);
		NGUITools.SetActive(propsValidTimeText.transform.parent.gameObject, MarksmanPayload.Instance.TempMarksmanData.PropsCount > 0 && MarksmanPayload.Instance.TempMarksmanData.PropsValidTime > NetServerTime.inst.ServerTimestamp);
		if (_propsImagePath != MarksmanPayload.Instance.TempMarksmanData.PropsImagePath) {
			_propsImagePath = MarksmanPayload.Instance.TempMarksmanData.PropsImagePath;
			MarksmanPayload.Instance.FeedMarksmanTexture(propsTexture, _propsImagePath);
		}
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
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
	}

	private MarksmanRewardItemRenderer CreateItemRenderer(MarksmanData.RewardData rewardData, MarksmanData.RewardType rewardType, GameObject prototype, GameObject parentNode)
	{
		// The shared pool is pointed at this prototype and parent before each row is drawn,
		// because board rows and rare-reward rows use different prefabs.
		_itemPool.Initialize(prototype, parentNode);
		GameObject obj = _itemPool.AddChild(parentNode);
		obj.SetActive(true);
		MarksmanRewardItemRenderer rd = obj.GetComponent<MarksmanRewardItemRenderer>();
		rd.SetData(rewardData, rewardType);
		return rd;
	}

	private void OnItemDataUpdated(long itemId)
	{
		// Only changes to the token item affect this screen.
		if (itemId == MarksmanPayload.Instance.TempMarksmanData.PropsId)
		{
			UpdatePropsUI();
		}
	}

	private void OnUserDataUpdated(long uid)
	{
		// Only the local player's row matters, because its gold sets the price color.
		if (uid == PlayerData.inst.uid)
		{
			UpdateRefreshUI();
		}
	}

	private void OnSecondEvent(int time)
	{
		UpdatePropsUI();
	}

	private void AddEventHandler()
	{
		DBManager.inst.DB_Item.onDataUpdated += OnItemDataUpdated;
		DBManager.inst.DB_User.onDataUpdate += OnUserDataUpdated;
		Oscillator.Instance.secondEvent += OnSecondEvent;
	}

	private void RemoveEventHandler()
	{
		DBManager.inst.DB_Item.onDataUpdated -= OnItemDataUpdated;
		DBManager.inst.DB_User.onDataUpdate -= OnUserDataUpdated;
		// Instance is used only while the Oscillator is available.
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= OnSecondEvent;
		}
	}

	private void ClearGroupData()
	{
		foreach (KeyValuePair<int, MarksmanGroupRenderer> pair in _itemGroupDict)
		{
			// The handler is removed before the row goes back to the pool, because GenerateSlot
			// adds it again each time a row is reused.
			pair.Value.OnGroupNormalClick -= OnGroupNormalClick;
			GameObject itemObj = pair.Value.gameObject;
			itemObj.SetActive(false);
			_itemPool.Release(itemObj);
		}
		_itemGroupDict.Clear();
		_itemPool.Clear();
	}
	
	private void RepositionGroup()
	{
		groupTable.repositionNow = true;
		groupTable.Reposition();
		groupScrollView.ResetPosition();
	}
	
	private MarksmanGroupRenderer GenerateSlot(LuckyArcherGroupInfo groupInfo)
	{
		// Group rows come from the same pool, with the template row as the prototype.
		_itemPool.Initialize(groupItemTemplate.gameObject, groupTable.gameObject);
		GameObject obj = _itemPool.AddChild(groupTable.gameObject);
		obj.SetActive(true);
		MarksmanGroupRenderer rd = obj.GetComponent<MarksmanGroupRenderer>();
		rd.SetData(groupInfo);
		// Rows in the list have no arrow; only the top item shows one while the list is expanded.
		rd.ShowArrow(false);
		rd.OnGroupNormalClick += OnGroupNormalClick;
		return rd;
	}

	private void OnGroupNormalClick(LuckyArcherGroupInfo groupInfo)
	{
		_selectableGroupClicked = false;
		// Switching needs an existing choice and a different internalId, so clicking the current
		// group only collapses the list.
		if(groupInfo != null && _lastPickedGroupInfo != null && groupInfo.internalId != _lastPickedGroupInfo.internalId)
		{
			_lastPickedGroupInfo = groupInfo;
			topGroupItem.SetData(groupInfo);
			UpdateGroupTop(true);
			UpdateGroupReward(groupInfo);
		}
		// Any click collapses the list by removing its rows and hiding the frame.
		ClearGroupData();
		UpdateGroupTopArrow(false);
	}

	private void UpdateSelectableGroup()
	{
		ClearGroupData();
		List<LuckyArcherGroupInfo> data = MarksmanPayload.Instance.GetSelectableGroupInfo();
		if (data != null)
		{
			for (int i = 0; i < data.Count; i++)
			{
				MarksmanGroupRenderer renderer = GenerateSlot(data[i]);
				_itemGroupDict.Add(i, renderer);
			}
		}

		// A previous choice is restored by matching internalId among the rebuilt rows. Otherwise
		// the first selectable group becomes the default.
		if(_lastPickedGroupInfo != null)
		{
			foreach(KeyValuePair<int, MarksmanGroupRenderer> pair in _itemGroupDict)
			{
				if(pair.Value.GroupInfo.internalId == _lastPickedGroupInfo.internalId)
				{
					topGroupItem.SetData(pair.Value.GroupInfo);
					UpdateGroupReward(pair.Value.GroupInfo);
				}
			}
		}
		else if(_itemGroupDict.ContainsKey(0))
		{
			topGroupItem.SetData(_itemGroupDict[0].GroupInfo);
			UpdateGroupReward(_itemGroupDict[0].GroupInfo);
			_lastPickedGroupInfo = _itemGroupDict[0].GroupInfo;
		}

		// The top item stays hidden when no group is selectable.
		UpdateGroupTop(_itemGroupDict.Count > 0);
		UpdateGroupTopArrow(false);
		RepositionGroup();
	}

	private void ClearGroupRewardData()
	{
		foreach (KeyValuePair<int, MarksmanRewardItemRenderer> pair in _itemPickedDict)
		{
			GameObject itemObj = pair.Value.gameObject;
			itemObj.SetActive(false);
			_itemPool.Release(itemObj);
		}
		_itemPickedDict.Clear();
		_itemPool.Clear();
	}
	
	private void RepositionGroupReward()
	{
		pickedTable.repositionNow = true;
		pickedTable.Reposition();
		pickedScrollView.ResetPosition();
	}

	private void UpdateGroupReward(LuckyArcherGroupInfo groupInfo)
	{
		ClearGroupRewardData();
		List<LuckyArcherRewardsInfo> groupRewards = ConfigManager.inst.DB_LuckyArcherRewards.GetLuckyArcherRewardsInfoList();
		if(groupRewards != null)
		{
			// Only the rare rewards of the chosen group are shown.
			List<LuckyArcherRewardsInfo> displayRewards = groupRewards.FindAll(x => x.groupId == groupInfo.internalId && x.IsRare == true);
			if(displayRewards != null)
			{
				for (int i = 0; i < displayRewards.Count; i++)
				{
					long rewardId = 0;
					// Ids that fail to parse or are not positive are skipped. Keys keep the config
					// index, so they may have gaps.
					long.TryParse(displayRewards[i].id, out rewardId);
					if(rewardId > 0)
					{
						MarksmanData.RewardData reward = new MarksmanData.RewardData(rewardId, 0, 0);
						MarksmanRewardItemRenderer renderer = CreateItemRenderer(reward, MarksmanData.RewardType.PICK, pickedItemPrefab, pickedTable.gameObject);
						_itemPickedDict.Add(i, renderer);
					}
				}
			}
		}
		RepositionGroupReward();
	}

	private void UpdateLeftUI()
	{
		UpdateSelectableGroup();
		ClearGroupData();
	}

	private void UpdateGroupTop(bool show)
	{
		NGUITools.SetActive(topGroupItem.gameObject, show);
	}

	private void UpdateGroupTopArrow(bool show)
	{
		NGUITools.SetActive(selectableGroupFrame.gameObject, show);
		if (show)
		{
			topGroupItem.ShowArrow(true);
			// The template arrow is turned a quarter turn while expanded and set back to zero
			// rotation when collapsed.
			groupItemTemplateArrow.transform.localRotation = Quaternion.Euler(0, 0, -90);
			Bounds topBounds = NGUIMath.CalculateRelativeWidgetBounds(topGroupItem.transform);
			// The frame fits every row plus the top item, with 30 units of padding: with 4 groups
			// and a top item 60 units tall, the height is 5 × 60 + 30 = 330.
			selectableGroupFrame.height = (int)((_itemGroupDict.Count + 1) * topBounds.size.y) + 30;

			BoxCollider collider = selectableGroupFrame.transform.GetComponent<BoxCollider>();
			// The collider is sized to the frame's new local size and recentred against the
			// frame's local position.
			collider.size = new Vector3(selectableGroupFrame.localSize.x, selectableGroupFrame.localSize.y, 0);
			collider.center = new Vector3(0, -selectableGroupFrame.transform.localPosition.y + 120, 0);
		}
		else
		{
			topGroupItem.ShowArrow(false);
			groupItemTemplateArrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
	}

	private void UpdatePickedGroup()
	{
		if(topGroupItem != null && topGroupItem.GroupInfo != null)
		{
			foreach(KeyValuePair<int, MarksmanGroupRenderer> pair in _itemGroupDict)
			{
				// Marks the row of the group currently shown in the top item.
				if(pair.Value.GroupInfo.internalId == topGroupItem.GroupInfo.internalId)
				{
					pair.Value.ShowPickedStatus(true);
				}
			}
		}
	}

	private void OnSelectableGroupExpanded()
	{
		// Expanding rebuilds the rows first, since they exist only while the list is open, then
		// shows the frame and marks the current choice.
		UpdateSelectableGroup();
		UpdateGroupTopArrow(true);
		UpdatePickedGroup();
	}

	private void OnSelectableGroupCollapsed()
	{
		// Collapsing removes the rows without changing the chosen group.
		ClearGroupData();
		UpdateGroupTopArrow(false);
	}
}
