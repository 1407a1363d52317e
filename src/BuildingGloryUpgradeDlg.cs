/*
 * Dialog for raising a city building's prestige level by spending items. OnShow stores the
 * building, focuses the camera on the selected building and calls UpdateUI, which first rebuilds
 * the benefit rows and finds the building's current prestige entry (ShowGloryContent) and then
 * fills the header, requirement and item labels from that entry (ShowMainContent); that order
 * matters because ShowMainContent and the IsPropsEnough and IsUpgradeLimit checks read the entry
 * ShowGloryContent sets. The upgrade button sends a server request and, on success, shows the
 * level-up popup and refreshes, while a shortage of items offers the store instead. Benefit rows
 * come from a pool that is emptied on hide and before each rebuild.
 */
using DB;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class BuildingGloryUpgradeDlg : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public CityManager.BuildingItem buildingItem;
	}

	[SerializeField]
	private UIWidget _pivotWidget;

	[SerializeField]
	private UILabel _labelPanelTitle;

	[SerializeField]
	private UILabel _labelCurrentLevel;

	[SerializeField]
	private UILabel _labelNextLevel;

	[SerializeField]
	private UISprite _spriteArrow;

	[SerializeField]
	private UILabel _labelLevelProgress;

	[SerializeField]
	private UILabel _labelLevelMax;

	[SerializeField]
	private UILabel _labelLevelLimit;

	[SerializeField]
	private UITexture _textureButtonProps;

	[SerializeField]
	private UILabel _labelButtonPropsCount;

	[SerializeField]
	private UIButton _buttonUpgradeGlory;

	[SerializeField]
	private UITexture _textureProps;

	[SerializeField]
	private UILabel _labelPropsCount;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UITable _table;

	[SerializeField]
	private GameObject _itemPrefab;

	[SerializeField]
	private GameObject _itemRoot;

	/// <summary>
	/// The building being upgraded; while it is null the content methods return without filling
	/// anything.
	/// </summary>
	private CityManager.BuildingItem _buildingItem;

	/// <summary>
	/// Prestige entry matching the building's type and current prestige level, set by
	/// ShowGloryContent; its NextBuildingGloryMainInfo is the entry for the following level and is
	/// null at maximum prestige.
	/// </summary>
	private BuildingGloryMainInfo _buildingGloryMainInfo;

	/// <summary>
	/// Captured on the first show so the required-count label can return from red to its designed color.
	/// </summary>
	private Color _buttonPropsCountOriginColor;

	private bool _buttonPropsCountOriginColorCaptured;

	/// <summary>
	/// Benefit rows keyed by their index in the current level's benefit list.
	/// </summary>
	private Dictionary<int, BuildingGlorySlot> _itemDict = new Dictionary<int, BuildingGlorySlot>();

	private GameObjectPool _itemPool = new GameObjectPool();

	/// <summary>
	/// True only when a next level exists and the player holds at least its required count of its
	/// required item, e.g. 3 held against 5 required gives false. At maximum prestige there is no
	/// next level, so it is false.
	/// </summary>
	protected bool IsPropsEnough
	{
		get
		{
			return this._buildingGloryMainInfo != null && this._buildingGloryMainInfo.NextBuildingGloryMainInfo != null && this.GetPropsCount(this._buildingGloryMainInfo.NextBuildingGloryMainInfo.reqItemId) >= this._buildingGloryMainInfo.NextBuildingGloryMainInfo.ReqItemCount;
		}
	}

	/// <summary>
	/// True when there is no building or entry, or when, below maximum prestige, the building's own
	/// level is under the next prestige level's minimum, e.g. building level 14 against a minimum
	/// of 15. A maxed entry never counts as limited.
	/// </summary>
	protected bool IsUpgradeLimit
	{
		get
		{
			return this._buildingItem == null || this._buildingGloryMainInfo == null || (!this._buildingGloryMainInfo.IsMaxGlory && this._buildingItem.mLevel < this._buildingGloryMainInfo.NextBuildingGloryMainInfo.ReqBuildingMinLevel);
		}
	}

	/// <summary>
	/// Name of the item required by the current entry, used to fill the help and shortage messages;
	/// empty when there is no entry or the item is unknown.
	/// </summary>
	protected string PropsName
	{
		get
		{
			if (this._buildingGloryMainInfo != null)
			{
				ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(this._buildingGloryMainInfo.reqItemId);
				if (item != null)
				{
					return item.LocName;
				}
			}
			return string.Empty;
		}
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		BuildingGloryUpgradeDlg.Parameter parameter = orgParam as BuildingGloryUpgradeDlg.Parameter;
		if (parameter != null)
		{
			this._buildingItem = parameter.buildingItem;
		}
		// The pool must be initialized before UpdateUI generates rows from it.
		this._itemPool.Initialize(this._itemPrefab, this._itemRoot);
		// Read once, on the first show, before any UpdateUI could turn the label red.
		if (!this._buttonPropsCountOriginColorCaptured)
		{
			this._buttonPropsCountOriginColor = this._labelButtonPropsCount.color;
			this._buttonPropsCountOriginColorCaptured = true;
		}
		// Reads the statically selected building controller, so a building must be selected when
		// this dialog opens; the camera centers it on the pivot widget.
		CitadelSystem.inst.FocusConstructionBuilding(BuildingController.mSelectedBuildingController.gameObject, this._pivotWidget, 0f);
		this.UpdateUI();
		if (this._buildingItem != null)
		{
			// Writes 1 under a per-user key built from building id and building level, e.g.
			// "building_glory_upgrade_7_12"; a successful upgrade writes 0 under the same key.
			PlayerPrefsEx.SetIntByUid("building_glory_upgrade_" + this._buildingItem.mBuildingId + "_" + this._buildingItem.mLevel, 1);
		}
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		// Returns every benefit row to the pool so the next show starts empty.
		this.ClearData();
	}

	public void OnGloryHelpBtnPressed()
	{
		// Key "0" fills the first placeholder of the help text with the required item's name.
		Dictionary<string, string> descParam = new Dictionary<string, string>();
		descParam.Add("0", this.PropsName);
		UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter
		{
			id = "help_construction_prestige",
			descParam = descParam
		});
	}

	public void GetMorePropsPressed()
	{
		List<IAPStorePackage> availablePackages = IAPStorePackagePayload.Instance.GetAvailablePackages();
		IAPPackageGroupInfo group = null;
		// Nothing happens when there are no packages or no entry; otherwise the store opens on the
		// package group whose id matches the entry's package id, or on its default page when none
		// matches.
		if (availablePackages != null && availablePackages.Count > 0 && this._buildingGloryMainInfo != null)
		{
			for (int i = 0; i < availablePackages.Count; i++)
			{
				if (availablePackages[i].group.internalId == this._buildingGloryMainInfo.iapPackageId)
				{
					group = availablePackages[i].group;
					break;
				}
			}
			OperationTrace.TraceClickGetMoreButton(base.name);
			if (group == null)
			{
				Utils.ShowIAPStore(null);
			}
			else
			{
				Utils.ShowIAPStore(new IAPStoreDialog.Parameter
				{
					groupId = group.internalId.ToString()
				});
			}
		}
	}

	public void UpgradeBuildingGloryPressed()
	{
		if (this._buildingItem == null)
		{
			return;
		}
		if (this.IsPropsEnough)
		{
			Hashtable postData = new Hashtable();
			postData.Add("uid", PlayerData.inst.uid);
			postData.Add("city_id", this._buildingItem.mCityId);
			postData.Add("building_id", this._buildingItem.mBuildingId);
			// Captured before sending, so the popup reports the level the upgrade started from and
			// the power of the level being reached.
			long originGloryLevel = this._buildingItem.mGloryLevel;
			long addedPower = 0L;
			if (this._buildingGloryMainInfo != null && this._buildingGloryMainInfo.NextBuildingGloryMainInfo != null)
			{
				addedPower = this._buildingGloryMainInfo.NextBuildingGloryMainInfo.power;
			}
			MessageHub.inst.GetPortByAction("City:upgradeGlory").SendRequest(postData, delegate(bool ret, object data)
			{
				// A failed request leaves the screen unchanged.
				if (ret)
				{
					AudioManager.Instance.StopAndPlaySound("sfx_city_dragon_skill_upgrade");
					UIManager.inst.OpenPopup("BuildingGlory/BuildingGloryLevelUpPopup", new BuildingGloryLevelUpPopup.Parameter
					{
						originLevel = originGloryLevel,
						addedPower = addedPower
					});
					if (this._buildingItem != null)
					{
						// Same key as in OnShow, built from the building level rather than the
						// prestige level.
						PlayerPrefsEx.SetIntByUid("building_glory_upgrade_" + this._buildingItem.mBuildingId + "_" + this._buildingItem.mLevel, 0);
					}
					// Rebuilds rows and labels from the building's prestige level as it stands
					// when the reply arrives.
					this.UpdateUI();
				}
			}, true);
		}
		else
		{
			// Not enough items: the get-more label and GetMorePropsPressed are both passed as the
			// popup's left-side values, and the popup is queued with priority 100.
			Dictionary<string, string> messageParam = new Dictionary<string, string>();
			messageParam.Add("0", this.PropsName);
			string content = Utils.XLAT("id_uppercase_insufficient_items");
			string label = ScriptLocalization.GetWithPara("toast_prestige_insufficient_item", messageParam, true);
			string yesOrOklabel_Left = Utils.XLAT("event_lucky_draw_get_more_free_button");
			string nolabel_Right = Utils.XLAT("id_uppercase_okay");
			ChooseConfirmationBox.Parameter parameter = new ChooseConfirmationBox.Parameter();
			parameter.title = content;
			parameter.message = label;
			parameter.yesOrOklabel_left = yesOrOklabel_Left;
			parameter.nolabel_right = nolabel_Right;
			parameter.buttonState = ChooseConfirmationBox.ButtonState.YES_NO;
			parameter.noHandler_left = new Action(this.GetMorePropsPressed);
			UIManager.inst.priorityPopupQueue.OpenPopup("BuildingGlory/CommonChoosePopup", parameter, 100);
		}
	}

	private void UpdateUI()
	{
		this.ShowGloryContent();
		this.ShowMainContent();
	}

	private void ShowMainContent()
	{
		if (this._buildingItem == null)
		{
			return;
		}
		// Building config is keyed by type and building level joined by an underscore, e.g. type T
		// at level 3 gives "T_3".
		BuildingInfo data = ConfigManager.inst.DB_Building.GetData(string.Format("{0}_{1}", this._buildingItem.mType, this._buildingItem.mLevel));
		if (data != null)
		{
			this._labelPanelTitle.text = Utils.XLAT(data.Building_LOC_ID);
		}
		if (this._buildingGloryMainInfo != null)
		{
			// At maximum prestige the arrow, both level labels and the upgrade button hide and the
			// maxed label shows in their place.
			NGUITools.SetActive(this._spriteArrow.gameObject, !this._buildingGloryMainInfo.IsMaxGlory);
			NGUITools.SetActive(this._labelCurrentLevel.gameObject, !this._buildingGloryMainInfo.IsMaxGlory);
			NGUITools.SetActive(this._labelNextLevel.gameObject, !this._buildingGloryMainInfo.IsMaxGlory);
			NGUITools.SetActive(this._labelLevelMax.gameObject, this._buildingGloryMainInfo.IsMaxGlory);
			NGUITools.SetActive(this._buttonUpgradeGlory.gameObject, !this._buildingGloryMainInfo.IsMaxGlory);
			// The same text goes to the current-level and maxed labels; the maxed label gains a
			// suffix just below.
			string text = string.Format("{0}{1}", Utils.XLAT("id_lv"), this._buildingGloryMainInfo.level.ToString());
			this._labelLevelMax.text = text;
			this._labelCurrentLevel.text = text;
			if (this._buildingGloryMainInfo.IsMaxGlory)
			{
				this._labelLevelMax.text = string.Format("{0}({1})", this._labelLevelMax.text, Utils.XLAT("id_uppercase_maxed"));
			}
			// Without a next level the next-level and requirement labels keep whatever text they
			// had.
			if (this._buildingGloryMainInfo.NextBuildingGloryMainInfo != null)
			{
				this._labelNextLevel.text = string.Format("{0}{1}", Utils.XLAT("id_lv"), this._buildingGloryMainInfo.NextBuildingGloryMainInfo.level.ToString());
				Dictionary<string, string> requirementParam = new Dictionary<string, string>();
				requirementParam.Add("0", this._buildingGloryMainInfo.NextBuildingGloryMainInfo.ReqBuildingMinLevel.ToString());
				this._labelLevelLimit.text = ScriptLocalization.GetWithPara("construction_prestige_upgrade_requirement", requirementParam, true);
			}
			// The requirement line shows and the button disables together, whenever the building
			// level is too low.
			NGUITools.SetActive(this._labelLevelLimit.gameObject, this.IsUpgradeLimit);
			this._buttonUpgradeGlory.isEnabled = !this.IsUpgradeLimit;
			// The localized caption is argument 2 but comes first, followed by current/max, e.g.
			// caption then "3/10".
			this._labelLevelProgress.text = string.Format("{2}{0}/{1}", this._buildingItem.mGloryLevel, this._buildingGloryMainInfo.BuildingGloryMaxLevel, Utils.XLAT("construction_prestige_level"));
			ItemStaticInfo itemStaticInfo = null;
			// When maxed there is no next entry, so the item icon comes from the current entry.
			if (this._buildingGloryMainInfo.IsMaxGlory)
			{
				itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(this._buildingGloryMainInfo.reqItemId);
			}
			else
			{
				itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(this._buildingGloryMainInfo.NextBuildingGloryMainInfo.reqItemId);
			}
			if (itemStaticInfo != null)
			{
				BuilderFactory.Instance.HandyBuild(this._textureButtonProps, itemStaticInfo.ImagePath, null, true, true, string.Empty);
				BuilderFactory.Instance.HandyBuild(this._textureProps, itemStaticInfo.ImagePath, null, true, true, string.Empty);
				// This label shows how many the player holds, not how many are required.
				this._labelPropsCount.text = Utils.FormatThousands(this.GetPropsCount(itemStaticInfo.internalId).ToString());
			}
			// A next level needing no items, or no next level at all, shows the free label instead
			// of a count.
			if (this._buildingGloryMainInfo.NextBuildingGloryMainInfo != null && this._buildingGloryMainInfo.NextBuildingGloryMainInfo.ReqItemCount > 0)
			{
				this._labelButtonPropsCount.text = this._buildingGloryMainInfo.NextBuildingGloryMainInfo.ReqItemCount.ToString();
			}
			else
			{
				this._labelButtonPropsCount.text = Utils.XLAT("id_uppercase_free");
			}
			// Red whenever IsPropsEnough is false; with a zero requirement any holding counts as
			// enough.
			this._labelButtonPropsCount.color = ((!this.IsPropsEnough) ? Color.red : this._buttonPropsCountOriginColor);
		}
	}

	private void ShowGloryContent()
	{
		if (this._buildingItem == null)
		{
			return;
		}
		// Old rows go back to the pool first, so repeated refreshes do not stack rows.
		this.ClearData();
		List<BuildingGloryMainInfo> buildingGloryMainInfoList = ConfigManager.inst.DB_BuildingGloryMain.GetBuildingGloryMainInfoList();
		if (buildingGloryMainInfoList != null)
		{
			// Keeps the entries for this building's type, then picks the one whose level equals
			// the building's prestige level; with no match the entry becomes null and no rows are
			// built.
			buildingGloryMainInfoList = buildingGloryMainInfoList.FindAll((BuildingGloryMainInfo x) => x.BuildingType == this._buildingItem.mType);
			if (buildingGloryMainInfoList != null)
			{
				BuildingGloryMainInfo buildingGloryMainInfo = this._buildingGloryMainInfo = buildingGloryMainInfoList.Find((BuildingGloryMainInfo x) => x.level == this._buildingItem.mGloryLevel);
				if (buildingGloryMainInfo != null && buildingGloryMainInfo.benefits != null)
				{
					// The next entry is looked up by the current entry's internal id.
					BuildingGloryMainInfo nextBuildingGloryInfo = ConfigManager.inst.DB_BuildingGloryMain.GetNextBuildingGloryInfo(buildingGloryMainInfo.internalId);
					List<Benefits.BenefitValuePair> benefitsPairs = buildingGloryMainInfo.benefits.GetBenefitsPairs(false);
					List<Benefits.BenefitValuePair> nextBenefitsPairs = (nextBuildingGloryInfo != null) ? nextBuildingGloryInfo.benefits.GetBenefitsPairs(false) : null;
					// One row per current benefit; its next value is the next level's value for
					// the same property id, or 0 when the next level lacks that id, e.g. current
					// {101: 5} and next {101: 8} gives a row showing 5 then 8.
					for (int i = 0; i < benefitsPairs.Count; i++)
					{
						BuildingGlorySlot slot = null;
						if (nextBenefitsPairs != null)
						{
							float nextBenefitValue = 0f;
							for (int j = 0; j < nextBenefitsPairs.Count; j++)
							{
								if (benefitsPairs[i].internalID == nextBenefitsPairs[j].internalID)
								{
									nextBenefitValue = nextBenefitsPairs[j].value;
									break;
								}
							}
							slot = this.GenerateSlot(benefitsPairs[i].internalID, benefitsPairs[i].value, nextBenefitValue, buildingGloryMainInfo.IsMaxGlory);
						}
						else
						{
							// Without a next level every row is drawn as maxed, with 0 as its
							// unused next value.
							slot = this.GenerateSlot(benefitsPairs[i].internalID, benefitsPairs[i].value, 0f, true);
						}
						this._itemDict.Add(i, slot);
					}
				}
			}
		}
		// Runs even when nothing was built, so an empty list still resets its layout.
		this.Reposition();
	}

	private void ClearData()
	{
		// Each row is deactivated and returned to the pool before the dictionary and pool are both
		// cleared.
		using (Dictionary<int, BuildingGlorySlot>.Enumerator slotEnumerator = this._itemDict.GetEnumerator())
		{
			while (slotEnumerator.MoveNext())
			{
				KeyValuePair<int, BuildingGlorySlot> current = slotEnumerator.Current;
				GameObject slotObject = current.Value.gameObject;
				slotObject.SetActive(false);
				this._itemPool.Release(slotObject);
			}
		}
		this._itemDict.Clear();
		this._itemPool.Clear();
	}

	private void Reposition()
	{
		// Forces the table to lay out now and scrolls back to the start.
		this._table.repositionNow = true;
		this._table.Reposition();
		this._scrollView.ResetPosition();
	}

	private BuildingGlorySlot GenerateSlot(long benefitId, float curBenefitValue, float nextBenefitValue, bool isMaxGlory)
	{
		// Pooled rows are parented under the item root, the same root the pool was initialized
		// with.
		GameObject slotObject = this._itemPool.AddChild(this._itemRoot);
		slotObject.SetActive(true);
		BuildingGlorySlot slot = slotObject.GetComponent<BuildingGlorySlot>();
		slot.SetData(benefitId, curBenefitValue, nextBenefitValue, isMaxGlory);
		return slot;
	}

	public long GetPropsCount(long propsId)
	{
		// The player's held quantity of an item; 0 when the player's item data has no record of
		// it.
		ConsumableItemData consumableItemData = DBManager.inst.DB_Item.Get(propsId);
		if (consumableItemData != null)
		{
			return consumableItemData.quantity;
		}
		return 0L;
	}
}
