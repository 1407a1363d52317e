/*
 * Runs the mailbox screen. A tab toggle picks a mail category, the controller makes that
 * category's list current, and the list's events keep three things in step: a recycled NGUI wrap
 * grid, the unread badges on the tabs and an empty-state panel. Rows map negated wrap indices onto
 * positions in displayList, and the multi-select editor stores those positions in selectIndex,
 * which is why Refresh clears the selection whenever it rebuilds the list. Dragging far past the
 * end of the scroll view asks the list for another page after a one-second wait. List events are
 * subscribed after a list initialises and released in OnClose through ClearCurrentMailList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.Assertions.Comparers;
using DB;
using System.Linq;
using I2.Loc;
using Pathfinding.Serialization.JsonFx;

public class MailMainDlg : Dialog
{ 

	public class Parameter : Dialog.DialogParameter
	{
		public MailCategory category;
	}

	public UILabel titleLabel;
	public UIToggle[] toggles;
	public UIButton composeBtn;
	public List<MailTabEntry> tabList;
	public UIWrapContent wc;
	public UIScrollView scrollView;
	public PageTabsMonitor pageTabsMonitor;
	public GameObject loadMoreSymbol;
	public UILabel loadingTip;
	public MailNoItemDisplay noItem;
	private List<AbstractMailEntry> displayList = new List<AbstractMailEntry>();
	/// <summary>
	/// Positions in displayList, not mail IDs, so they stay meaningful only until displayList is
	/// rebuilt.
	/// </summary>
	private List<int> selectIndex     = new List<int>();
	/// <summary>
	/// Every row component the wrap grid has bound at least once; recycled rows are added only once
	/// and are reused for refresh, deselect and hide passes.
	/// </summary>
	private List<MailListRender> allMailListRenders = new List<MailListRender>();
	/// <summary>
	/// Keys are toggle GameObject names, which map a clicked tab to its category; filled once in
	/// OnCreate, since Dictionary.Add throws on a repeated key.
	/// </summary>
	private Dictionary<string, MailCategory> _toggleToTypeMap = new Dictionary<string, MailCategory>();
	private MailList _currentMailList                  = null;
	private MailController controller;

	/// <summary>
	/// Load-more state: shouldLoadMore is set by a deep enough drag, isLoadingMore blocks a second
	/// request while one is pending, and noMoreMail is set when a page adds nothing; SetMailList
	/// resets all three.
	/// </summary>
	private bool shouldLoadMore = false;
	/// <summary>
	/// Category at the moment a page was requested, compared in the callback so a page that arrives
	/// after a tab switch leaves the new tab's state alone.
	/// </summary>
	private MailCategory loadingMailCategory                = MailCategory.Message;
	private Coroutine loadMoreCoroutine                     = null;
	private bool isLoadingMore                              = false;
	private bool noMoreMail                                 = false;

	//editor 

	public GameObject editor;
	public UISprite selectAllIcon;
	public UILabel editorSelectedCoutLabel1;
	public UILabel editorSelectedCoutLabel2;
	public UILabel editorSelectedCoutLabel3;

	private Parameter _parameter;

	private void InitUI()
	{
		// Orders and positions the wrap children once so the first bind pass starts from a known
		// layout.
		wc.SortBasedOnScrollMovement();
		wc.WrapContent();
	}

	private void InitTopToggoles()
	{
		_toggleToTypeMap.Add("Message", MailCategory.Message);
		_toggleToTypeMap.Add("BattleReport", MailCategory.BattleReport);
		_toggleToTypeMap.Add("Alliance", MailCategory.Alliance);
		_toggleToTypeMap.Add("System", MailCategory.System);
		_toggleToTypeMap.Add("Report", MailCategory.Report);
		_toggleToTypeMap.Add("Favorite", MailCategory.Favorite);
		_toggleToTypeMap.Add("Mod", MailCategory.Mod);
	}

	private void InitEvts()
	{
		composeBtn.onClick.Add(new EventDelegate(OnComposeBtnClicked));
		for(int i=0;i<toggles.Length;i++)
		{
			toggles[i].onChange.Add(new EventDelegate(SwitchType));
		}
		wc.onInitializeItem += InitItem;

		if(_currentMailList != null)
		{
			_currentMailList.mailAdded      += OnMailAdded;
			_currentMailList.mailRemoved    += OnMailRemoved;
			_currentMailList.mailUpdate     += OnMailUpdate;
			_currentMailList.mailFavorite   += OnMailFavorite;
		}
	}

	private void RemoveEvts()
	{
		composeBtn.onClick.Clear();
		for(int i=0;i<toggles.Length;i++)
		{
			toggles[i].onChange.Clear();
		}
		
		ClearCurrentMailList();
		wc.onInitializeItem -= InitItem;
		if(loadMoreCoroutine != null)
			Utils.StopCoroutine(loadMoreCoroutine);
		
	}

	/// <summary>
	/// The wrap grid counts downward with negative real indices, so negating gives the displayList
	/// position: real indices 0, -1, -2 become rows 0, 1, 2. A row outside 0..Count-1 or past
	/// -minIndex is hidden, which also hides the spare slot that AddMail and Refresh leave when the
	/// list has zero or one mail.
	/// </summary>
	private void InitItem(GameObject go, int wrapIndex, int realIndex)
	{
		realIndex = -realIndex;
		if (displayList != null && displayList.Count > 0 && realIndex < displayList.Count && realIndex <= -wc.minIndex && realIndex > -1)
		{
			go.SetActive(true);
			

			var checkbox = go.GetComponent<MailListRender>();
			AbstractMailEntry entry = displayList[realIndex];
			checkbox.controller = controller;
			checkbox.SetMailEntry(entry);
			var data = new MailRenderData();
			data.mail = displayList[realIndex];
			data.realIndex = realIndex;
			checkbox.data = data;
			// Restores the checkbox state from selectIndex, because a recycled row may have shown
			// a different mail before.
			data.isSelected = selectIndex.Contains(realIndex);

			checkbox.Show();
			// Recycled rows are bound many times, so the click handler is attached only while none
			// is set yet.
			if(checkbox.EditorClick == null)
			{
				checkbox.EditorClick += OnRenderClick;
			}
			if(!allMailListRenders.Contains(checkbox))
			{
				allMailListRenders.Add(checkbox);
			}
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// The render has already set isSelected to the new state, so it decides whether the position
	/// is added or removed; any click also opens the editor bar.
	/// </summary>
	private void OnRenderClick(MailRenderData data)
	{
		if(data.isSelected)
		{
			selectIndex.Add(data.realIndex);
		}
		else
		{
			selectIndex.Remove(data.realIndex);
		}
		ShowEditor();
	}

	public void AddMail()
	{
		// Bounds cover positions 0..Count-1 as negated indices: 5 mails give minIndex -4 and
		// maxIndex 0; with 0 or 1 mail the range is kept at two slots and InitItem hides the
		// unused one.
		if (displayList.Count > 1)
		{
			wc.maxIndex = 0;
			wc.minIndex = -displayList.Count + 1;
		}
		else
		{
			wc.minIndex = -1;
			wc.maxIndex = 0;
		}
		wc.WrapContent();
	}
	

	private void OnComposeBtnClicked()
	{
		if (PlayerData.inst.moderatorInfo.IsModerator)
		{
			UIManager.inst.OpenPopup("mail/MailTypePopup", null);
		}
		else
		{
			UIManager.inst.OpenDlg("Mail/MailComposeDlg", null, true, true, true, false);
		}
	}

	private void OnBackBtnClicked()
	{
		UIManager.inst.BackToPreDlg();
	}
	
	private void OnMailCategoryChanged(MailCategory mailC)
	{
		if (mailC == MailCategory.Mod)
		{
		
		}
	}

	/// <summary>
	/// HideSubViews first clears the selection and closes the editor; the list switch itself
	/// happens only when the active tab in toggle group 2 maps to a category different from the
	/// current list. Calling this again with an unchanged tab therefore only resets the selection.
	/// </summary>
	public void SwitchType()
	{
		HideSubViews(() =>
		{
			UIToggle selectedToggle = UIToggle.GetActiveToggle(2);
			if (selectedToggle != null && _toggleToTypeMap.ContainsKey(selectedToggle.name))
			{
				if (_currentMailList == null || (_currentMailList != null && _toggleToTypeMap[selectedToggle.name] != _currentMailList.MailCategory))
				{
					shouldLoadMore = false;
					noMoreMail = false;
					loadMoreSymbol.SetActive(false);
					loadingTip.gameObject.SetActive(false);

					this.controller.SetCurrentList(_toggleToTypeMap[selectedToggle.name]);
					// Expects SetCurrentList to have set _currentMailList, which is read here for
					// the tab index.
					this.pageTabsMonitor.SetCurrentTab((int)_currentMailList.MailCategory);
					this.OnMailCategoryChanged(_toggleToTypeMap[selectedToggle.name]);		
				}
			}
		});
	}

	/// <summary>
	/// Handing in the same list again does nothing. Otherwise the load-more state and scroll view
	/// are reset and the old list's handlers are released before the new list is initialised. Its
	/// events are subscribed only in MailListInitCallBack, once Init reports back.
	/// </summary>
	public void SetMailList(MailList list)
	{
		if(list == _currentMailList)
		{
			return;
		}

		shouldLoadMore = false;
		noMoreMail = false;
		isLoadingMore = false;
		if(loadMoreCoroutine != null)
		{
			Utils.StopCoroutine(loadMoreCoroutine);
			loadMoreCoroutine = null;
		}
		loadMoreSymbol.SetActive(false);
		loadingTip.gameObject.SetActive(false);
		scrollView.enabled = true;
		scrollView.RestrictWithinBounds(true);
		ClearCurrentMailList();

		_currentMailList = list;
		list.Init(MailListInitCallBack);
	}

	private void CheckNoItem()
	{
		// The empty-state panel shows when no list is set or the list has loaded nothing; with no
		// list it falls back to the Message category's look.
		bool show = (_currentMailList == null || _currentMailList.LoadedCount == 0);
		if (show)
		{
			MailCategory category = MailCategory.Message;
			if (_currentMailList != null)
			{
				category = _currentMailList.MailCategory;
			}
			noItem.Show(category);
		}
		else
		{
			noItem.Hide();
		}
	}

	private void MailListInitCallBack()
	{
		if (_currentMailList != null)
		{
			_currentMailList.mailAdded      += OnMailAdded;
			_currentMailList.mailRemoved    += OnMailRemoved;
			_currentMailList.mailUpdate     += OnMailUpdate;
			_currentMailList.mailFavorite   += OnMailFavorite;

			displayList = _currentMailList.GetMail();
			
		}
	
		UpdateMailList();
		UpdateMessageCount();
		CheckNoItem();

	}

	/// <summary>
	/// Mails coming from a page load arrive one event at a time, so CancelInvoke plus a zero-delay
	/// Invoke folds a burst into one rebuild on a later frame. Any other addition goes through
	/// Refresh, which also resets the scroll and the selection.
	/// </summary>
	private void OnMailAdded(AbstractMailEntry mail, bool fromLoad)
	{
		if(fromLoad)
		{
			CancelInvoke();
			Invoke("AfterMailAdded", 0);
		}
		else
		{
			Refresh();
		}
	}

	/// <summary>
	/// Rebuilds only the list and the grid bounds, without resetting the scroll position, so the
	/// reader stays where they were after a page loads.
	/// </summary>
	private void AfterMailAdded()
	{
		if (_currentMailList != null)
		{
			displayList = _currentMailList.GetMail();

			if (displayList.Count > 1)
			{
				wc.maxIndex = 0;
				wc.minIndex = -displayList.Count + 1;
			}
			else
			{
				wc.minIndex = -1;
				wc.maxIndex = 0;
			}
			wc.WrapContent();
		}
		UpdateMessageCount();
	}

	private void OnNewContent()
	{
		Refresh();
	}

	/// <summary>
	/// After a removal the grid is rebuilt and the list is asked for more mail to refill the page.
	/// </summary>
	private void OnMailRemoved(AbstractMailEntry mail)
	{
		Refresh();
		_currentMailList.GetMoreMail(null, false, true);
	}

	private void OnMailUpdate(AbstractMailEntry mail)
	{
		foreach(MailListRender renderer in allMailListRenders)
		{
			renderer.Refresh();
		}
		UpdateMessageCount();
		UpdateMailRendererList();

	}

	private void OnMailFavorite(AbstractMailEntry mail, bool favorite)
	{
		UpdateMailRendererList();
	}
	
	/// <summary>
	/// Rebinds each row to the controller's current entry with the same mail ID, so rows show the
	/// latest object after an update or favourite change.
	/// </summary>
	private void UpdateMailRendererList()
	{
		if(allMailListRenders != null)
		{
			foreach(MailListRender data in allMailListRenders)
			{
				AbstractMailEntry entry = PlayerData.inst.mail.GetMailById(data.mail.mailID);
				data.SetMailEntry(entry);
			}
		}
	}



	private void HideSubViews(System.Action callback)
	{
		OnHideEditorBtnClicked();
		callback();
	}

	/// <summary>
	/// Positions at or past the end of displayList are skipped, so a stale selection cannot index
	/// out of range.
	/// </summary>
	private List<AbstractMailEntry> GetSelectedMailEntries()
	{
		List<AbstractMailEntry> ret = new List<AbstractMailEntry>();
		for (int i = 0; i < selectIndex.Count; i++)
		{
			if(selectIndex[i] < displayList.Count)
			{
				ret.Add(displayList[selectIndex[i]]);
			}
			
		}
		return ret;
	}

	private List<AbstractMailEntry> GetBatchGiftMailEntries()
	{
		List<AbstractMailEntry> ret = new List<AbstractMailEntry>();
		for (int i = 0; i < selectIndex.Count; i++)
		{
			if(selectIndex[i] < displayList.Count)
			{
				ret.Add(displayList[selectIndex[i]]);
			}
			
		}
		return ret;
	}
	
	private List<string> GetSelectedSubjects()
	{
		var ret = new List<string>();
		for (int i = 0; i < selectIndex.Count; i++)
		{
			ret.Add(displayList[selectIndex[i]].subject);
		}
		return ret;
	}

	public void AddSelect(MailListRender select)
	{
		if (!selectIndex.Contains(select.data.realIndex))
		{
			selectIndex.Add(select.data.realIndex);
		}
		UpdateMessageCount();
	}

	public void RemoveSelect(MailListRender select)
	{
		
		if (selectIndex.Contains(select.data.realIndex))
		{
			selectIndex.Remove(select.data.realIndex);
		}
		UpdateMessageCount();
	}

	/// <summary>
	/// Pull-to-load: while dragging, the y part of the panel's constrain offset measures how far
	/// the content has overshot. Below -200 a load is requested, between -200 and 0 only the hint
	/// shows, and anything else hides the hint and cancels the request.
	/// </summary>
	private void Update()
	{
		if(scrollView.isDragging)
		{
			if(noMoreMail)
			{
				loadingTip.text = Utils.XLAT("mail_scroll_no_more");
			}
			else
			{
				loadingTip.text = Utils.XLAT("mail_scroll_load_instruction");
			}
			

			Bounds b = scrollView.bounds;
			Vector3 co = scrollView.panel.CalculateConstrainOffset(b.min, b.max);

			if (!scrollView.canMoveHorizontally) co.x = 0f;
			if (!scrollView.canMoveVertically) co.y = 0f;
			
			if(co.y < -200)
			{
				loadingTip.gameObject.SetActive(true);
				shouldLoadMore = true;

			}
			else if(co.y < 0)
			{
				loadingTip.gameObject.SetActive(true);
			}
			else
			{
				loadMoreSymbol.SetActive(false);
				loadingTip.gameObject.SetActive(false);
				
				shouldLoadMore = false;
			}

			// Starts at most one request: scrolling is disabled, and after one second GetMoreMail
			// runs. Its callback compares LoadedCount with the count before the request, so 20
			// before and 20 after sets noMoreMail, while 20 before and 40 after allows further
			// loads.
			if(shouldLoadMore && !isLoadingMore && !noMoreMail && _currentMailList != null)
			{
				shouldLoadMore = false;
				loadMoreSymbol.SetActive(shouldLoadMore);
				isLoadingMore = true;
				loadMoreSymbol.SetActive(true);
				int currentCount = _currentMailList.LoadedCount;
				scrollView.enabled = false;
				loadingMailCategory = _currentMailList.MailCategory;
				try
				{
					loadMoreCoroutine = Utils.ExecuteInSecs(1.0f, () =>
					{
						_currentMailList.GetMoreMail(() =>
						                             {
							try
							{
								if(loadingMailCategory == _currentMailList.MailCategory)
								{
									isLoadingMore = false;
									loadMoreSymbol.SetActive(false);
									if(_currentMailList.LoadedCount != currentCount)
									{
										noMoreMail = false;
									}
									else
									{
										noMoreMail = true;
										loadingTip.text = Utils.XLAT("mail_scroll_no_more");
										scrollView.enabled = true;
										scrollView.RestrictWithinBounds(true);
									}
									scrollView.enabled = true;
								}
							}
							catch
							{
							}
						}, false, true);
			});
				}
				catch
				{
				}
				
			}
		}
	}

	private void UpdateMailList()
	{
		scrollView.ResetPosition();
		Refresh();
	}

	/// <summary>
	/// Favorite has no unread badge; every other tab shows its own list's unread count, and then
	/// the controller recomputes its total.
	/// </summary>
	private void UpdateMessageCount()
	{
		foreach (MailTabEntry entry in tabList)
		{
			if (entry.type != MailCategory.Favorite)
			{
				long count = controller.GetMailListOfType(entry.type).GetUnreadedCount();
				entry.UpdateUI(count);
			}
		}
		controller.UpdateUnReadCount();
	}

	private int SortOnMailId(Transform x, Transform y)
	{
		var x2 = x.gameObject.GetComponent<MailListRender>().mail;
		var y2 = y.gameObject.GetComponent<MailListRender>().mail;

		return -(int)(x2.mailID - y2.mailID);
	}

	#region Editor
	
	public void ShowEditor()
	{
		editor.SetActive(true);
		UpdateEditor();
	}

	public void UpdateEditor()
	{
		// The select-all mark shows when every position is selected, which includes an empty list
		// with an empty selection.
		selectAllIcon.gameObject.SetActive(selectIndex.Count == displayList.Count);
		editorSelectedCoutLabel1.text = string.Format("({0})", selectIndex.Count);
		editorSelectedCoutLabel2.text = string.Format("({0})", selectIndex.Count);
		editorSelectedCoutLabel3.text = string.Format("({0})", selectIndex.Count);
	}

	public void OnHideEditorBtnClicked()
	{
		selectIndex.Clear();
		foreach(MailListRender checkbox in allMailListRenders)
		{
			checkbox.Selected = false;
		}
		editor.SetActive(false);
	}

	/// <summary>
	/// The animation is built before the batch call, so it reads each entry's attachment state as
	/// it is before collecting. SwitchType then keeps the category and only clears the selection
	/// and hides the editor.
	/// </summary>
	public void OnReceiveAllBtnClicked()
	{
		ShowRewardAnimation(GetSelectedMailEntries());
		controller.BatchGainAttachments((int)_currentMailList.MailCategory, GetSelectedMailEntries());
		SwitchType();
		UpdateEditor();
		UpdateMessageCount();

	}

	/// <summary>
	/// Sums item counts over all receivable selected mails: two mails each with 3 of the same item
	/// give one entry of 6. Each attachment Hashtable is turned into JSON and read back as
	/// RewardData, and item keys are turned into numeric item IDs before summing.
	/// </summary>
	private void ShowRewardAnimation(List<AbstractMailEntry> enties)
	{
		var rewardDic = new Dictionary<long, int>();
		for(int i = 0; i < enties.Count; i++)
		{
			var hash = enties[i].data["attachment"] as Hashtable;
			if(!enties[i].CanReceiveAttachment())
			{
				continue;
			}

			string str = Utils.Object2Json(hash);
			var data = JsonReader.Deserialize<RewardData>(str);
			
			if(data.item != null)
			{
				RewardsCollectionAnimator.Instance.Clear();
				foreach (KeyValuePair<string, int> item in data.item)
				{
					long itemId = 0;

					DB.DatabaseTools.UpdateData(item.Key, ref itemId);
					var value = item.Value;

					if(rewardDic.ContainsKey(itemId))
					{
						rewardDic[itemId] += value;
					}
					else
					{
						rewardDic.Add(itemId, value);
					}
				}
			}
		}
		if(rewardDic.Count > 0)
		{
			RewardsCollectionAnimator.Instance.Clear();
			foreach (KeyValuePair<long, int> reward in rewardDic)
			{
				var dbItem = ConfigManager.inst.DB_Items.GetItem(reward.Key);

				var info = new ItemRewardInfo.Data();
				info.icon = dbItem.ImagePath;
				info.count = reward.Value;

				RewardsCollectionAnimator.Instance.items.Add(info);
			}
		}
		RewardsCollectionAnimator.Instance.CollectItems(false);
	}

	/// <summary>
	/// Works as a toggle: with 3 of 7 mails selected it selects positions 0..6, and with all 7
	/// selected it clears the selection. The rows already bound are then updated in place rather
	/// than rebound.
	/// </summary>
	public void OnSelectAllBtnClicked()
	{
		if(selectIndex.Count < displayList.Count)
		{
			selectIndex.Clear();
			for(int i = 0; i < displayList.Count; i++)
			{
				selectIndex.Add(i);
			}
		}
		else
		{
			selectIndex.Clear();
		}

		if(_currentMailList != null)
		{
			displayList = _currentMailList.GetMail();
			if (displayList.Count > 1)
			{
				wc.maxIndex = 0;
				wc.minIndex = -displayList.Count + 1;
			}
			else
			{
				wc.minIndex = -1;
				wc.maxIndex = 0;
			}

			foreach(MailListRender render in allMailListRenders)
			{
				render.data.isSelected = selectIndex.Contains(render.data.realIndex);
				render.Refresh();
			}

		}
		UpdateEditor();
	}

	public void OnDeleteBtnClicked()
	{
		// In the Favorite tab, delete only removes the favourite mark and asks for no
		// confirmation; other tabs delete after a confirm popup.
		if(_currentMailList.MailCategory == MailCategory.Favorite)
		{
			controller.MarkFavToMails(GetSelectedMailEntries(), false, (int)_currentMailList.MailCategory, OnDeleteFavCallBack);			
		}
		else
		{
			string des = ScriptLocalization.Get("mail_delete_confirm", true);
			string okay = ScriptLocalization.Get("delete_mail_choice_yes", true);
			string cancel = ScriptLocalization.Get("delete_mail_choice_no", true);
			string title = ScriptLocalization.Get("id_uppercase_confirm", true);
			UIManager.inst.OpenPopup("DoubleButtonPopup", new DoubleButtonPopup.Parameter
			                         {
				title = title,
				leftButtonText = cancel,
				leftButtonClickEvent = null,
				closeButtonCallbackEvent = null,
				rightButtonText = okay,
				rightButtonClickEvent = ConfirmDeleteCallBack,
				setType = DoubleButtonPopup.SetType.Both,
				description = des
			});			
		}
	}

	private void ConfirmDeleteCallBack()
	{
		this.controller.DeleteMailList((int)_currentMailList.MailCategory, GetSelectedMailEntries(), this.OnMailDeleteCallback);
	}

	private void OnDeleteFavCallBack()
	{
		Refresh();
	}

	/// <summary>
	/// If some mails were kept, shown as a notice about attachments that were not deleted, the list
	/// reloads only after the player dismisses the notice; otherwise it reloads at once, with
	/// Refresh as the callback in both cases.
	/// </summary>
	public void OnMailDeleteCallback(bool notDeleteFully)
	{
		if (notDeleteFully)
		{
			MessageBoxWith1Button.Parameter p = new MessageBoxWith1Button.Parameter();
			p.Title = Utils.XLAT("embassy_uppercase_notice");
			p.Content = Utils.XLAT("mail_delete_attachments_not_deleted_notice");
			p.Okay = "OKAY";
			p.OkayCallback = delegate
			{

				this._currentMailList.GetMoreMail(Refresh, true, true);
			};
			UIManager.inst.OpenPopup("MessageBoxWith1Button", p);
		}	

		else
		{
			this._currentMailList.GetMoreMail(Refresh, true, false);
		}
	}

	public void OnMarkAsReadClicked()
	{
		controller.MarkMailAsRead((int)_currentMailList.MailCategory, GetSelectedMailEntries(), true, true);
		SwitchType();
		UpdateEditor();
		UpdateMessageCount();
	}

	/// <summary>
	/// Does a full rebuild: grid bounds, scroll position reset, selection cleared, badges and empty
	/// state updated. It does nothing while no list is set.
	/// </summary>
	public void Refresh()
	{
		if (_currentMailList != null)
		{
			displayList = _currentMailList.GetMail();
			if (displayList.Count > 1)
			{
				wc.maxIndex = 0;
				wc.minIndex = -displayList.Count + 1;
			}
			else
			{
				wc.minIndex = -1;
				wc.maxIndex = 0;
			}
			wc.SortBasedOnScrollMovement();
			wc.WrapContent();
			scrollView.ResetPosition();
			OnHideEditorBtnClicked();
			UpdateMessageCount();
			CheckNoItem();
		}
	}

	public override void OnCreate(UIControler.UIParameter orgParam = null)
	{
		base.OnCreate(orgParam);
		InitTopToggoles();
		titleLabel.text = Utils.XLAT("mail_uppercase_title");
	}
	
	/// <summary>
	/// The controller must be set, and the panel registered with it, before SwitchType, which calls
	/// into the controller. CheckDefault also runs first so that the requested category's toggle is
	/// marked to start active.
	/// </summary>
	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		InitEvts();
		InitUI();
		this.controller = PlayerData.inst.mail;
		this.controller.mailPanel = this;
		this._parameter = orgParam as Parameter;
		CheckDefault();
		SwitchType();
	}

	/// <summary>
	/// With a requested category, toggles before the match are marked inactive and the matching one
	/// active; toggles after the match are left as they are. Without a parameter nothing changes.
	/// </summary>
	private void CheckDefault()
	{
		
			
		if(_parameter != null)
		{
			for (int i = 0; i < toggles.Length; ++i)
			{
				var toggle = this.toggles[i];
				if (this._toggleToTypeMap.ContainsKey(toggle.name) && this._toggleToTypeMap[toggle.name] == this._parameter.category)
				{
					toggle.startsActive = true;
					break;
				}
				toggle.startsActive = false;
			}
		}
		
	}
	
	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);
		foreach(MailListRender render in allMailListRenders)
		{
			render.Refresh();
		}
		UpdateMessageCount();
	}
	
	public override void OnClose(UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		RemoveEvts();

	}

	/// <summary>
	/// Releases the list's handlers and forgets the list, then hides every bound row so that no
	/// stale mail stays visible until the next bind.
	/// </summary>
	private void ClearCurrentMailList()
	{
		if (_currentMailList != null)
		{
			_currentMailList.mailAdded      -= OnMailAdded;
			_currentMailList.mailRemoved    -= OnMailRemoved;
			_currentMailList.mailUpdate     -= OnMailUpdate;
			_currentMailList.mailFavorite   -= OnMailFavorite;
			_currentMailList = null;
		}
		foreach(MailListRender render in allMailListRenders)
		{
			render.gameObject.SetActive(false);
		}

		scrollView.ResetPosition();
	}
	#endregion
}
