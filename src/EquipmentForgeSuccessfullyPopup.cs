/*
 * Shown after forging. It displays the resulting item's stats and offers one action button. On
 * open it reads the item id and bag type, finds the item in the player's inventory and sets the
 * button from three checks: the character's level, whether that slot type already has worn gear,
 * and whether this item is the worn one. Equip and replace send the request through
 * EquipmentManager; on success they close the popup and show a tip listing bonus changes, and
 * replace also opens the profile dialog.
 */
using System.Collections.Generic;
using DB;
using UnityEngine;
using UI;

public class EquipmentForgeSuccessfullyPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public long equipmenItemID;
		public BagType bagType;
	}
	public EquipmentBenefits    	benefitContent;
	public EquipmentComponent   	equipComponent;
	public UIButton 				euipBtn;
	public UILabel 					equipBtnLabel;
	public GameObject				fxForge;
	public GameObject				fxEnhance;
	
	private long equipmenItemID;
	
	private ConfigEquipmentMainInfo mainInfo;
	
	private BagType bagType;
	
	/// <summary>
	/// Expects the item to be in the player's inventory already, since its data is read without a
	/// null check.
	/// </summary>
	private void Init()
	{
		InventoryItemData inventoryItemData = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(equipmenItemID);
		Benefits benefit = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(inventoryItemData.internalId, inventoryItemData.enhanced).benefits;
		benefitContent.Init(benefit);
		equipComponent.FeedData(new EquipmentComponentData(inventoryItemData.internalId, inventoryItemData.enhanced, bagType, inventoryItemData.itemId));

		mainInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(inventoryItemData.internalId);

		// The button is disabled when the required level exceeds the hero's level, or the dragon
		// knight's level when that data exists. Example: required 30 at level 25 disables it and
		// appends the formatted requirement in NGUI's red color tag.
		if((bagType == BagType.Hero && mainInfo.heroLevelMin > PlayerData.inst.heroData.level) || (bagType == BagType.DragonKnight && PlayerData.inst.dragonKnightData != null && mainInfo.heroLevelMin > PlayerData.inst.dragonKnightData.Level))
		{
			string fomat = bagType == BagType.Hero ? Utils.XLAT("forge_equip_requirement") : Utils.XLAT("dragon_knight_equip_level_requirement");
			euipBtn.isEnabled = false;
			equipBtnLabel.text = Utils.XLAT("forge_uppercase_equip_button") + " [FF0000](" + string.Format(fomat, mainInfo.heroLevelMin) + ")";
		}
		else if(EquipmentManager.Instance.GetEquippedItemID(bagType, mainInfo.type) > 0)
		{
			euipBtn.isEnabled = true;
			if(inventoryItemData.isEquipped)
			{
				equipBtnLabel.text = Utils.XLAT("id_uppercase_okay");
				euipBtn.onClick.Add(new EventDelegate(OnOKBtnClick));
			}
			else
			{
				equipBtnLabel.text = Utils.XLAT("forge_uppercase_replace_button");
				euipBtn.onClick.Add(new EventDelegate(OnReplaceBtnClick));
			}
		}
		else
		{
			euipBtn.isEnabled = true;
			equipBtnLabel.text = Utils.XLAT("forge_uppercase_equip_button");
			euipBtn.onClick.Add(new EventDelegate(OnEquipBtnClick));
		}

		// The forge effect plays for unenhanced items and the enhance effect for items with any
		// enhance level.
		this.fxForge.SetActive(inventoryItemData.enhanced == 0);
		this.fxEnhance.SetActive(inventoryItemData.enhanced > 0);
	}
	
	#region Callback
	
	public void OnCloseBtnClick()
	{
		UIManager.inst.ClosePopup(ID);
	}
	
	/// <summary>
	/// Looks up both the worn and the new item and does nothing if either is missing.
	/// </summary>
	public void OnReplaceBtnClick()
	{
		long equipedItemId = EquipmentManager.Instance.GetEquippedItemID(bagType, mainInfo.type);
		
		InventoryItemData oldInventoryItemData = DBManager.inst.GetInventory(bagType).GetByItemID(PlayerData.inst.uid, equipedItemId);
		
		InventoryItemData newinventoryItemData = DBManager.inst.GetInventory(bagType).GetByItemID(PlayerData.inst.uid, equipmenItemID);

		if (oldInventoryItemData == null || newinventoryItemData == null)
		{
			return;
		}

		List<Benefits.BenefitValuePair> allAddedBenifit, allRemovedBenefit;
		ConfigEquipmentSuitEnhanceInfo addEquipmentSuitEnhance, delEquipmentSuitEnhance;
		// Bonus changes are computed before the request, while the old item is still worn. Note
		// the out order: removed before added.
		Utils.GetEquipmentBenefitChangedInfo(bagType, newinventoryItemData, oldInventoryItemData, out allRemovedBenefit, out allAddedBenifit, out addEquipmentSuitEnhance, out delEquipmentSuitEnhance);

		// Only a successful reply closes the popup; a failure leaves it open.
		EquipmentManager.Instance.ReplaceEquipment(bagType, equipedItemId, equipmenItemID, (ret, data) => {
			if(ret)
			{
				OnCloseBtnClick();
				if (bagType == BagType.Hero)
				{
					UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlg", null);
				}
				else
				{
					UIManager.inst.OpenDlg("DragonKnight/DragonKnightProfileDlg", null);
				}

				//show tip
				if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
				{
					UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
				}
			}
		});
	}
	
	public void OnOKBtnClick()
	{
		OnCloseBtnClick();
	}
	
	public void OnEquipBtnClick()
	{
		InventoryItemData newinventoryItemData = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(equipmenItemID);
		List<Benefits.BenefitValuePair> allAddedBenifit, allRemovedBenefit;
		ConfigEquipmentSuitEnhanceInfo addEquipmentSuitEnhance, delEquipmentSuitEnhance;
		// null is passed as the old item because the slot has no worn gear in this branch.
		Utils.GetEquipmentBenefitChangedInfo(bagType, newinventoryItemData, null, out allRemovedBenefit, out allAddedBenifit, out addEquipmentSuitEnhance, out delEquipmentSuitEnhance);

		EquipmentManager.Instance.Equip(bagType, equipmenItemID, (ret, data) => {
			if(ret)
			{
				UIManager.inst.ClosePopup(ID);
				
				//tip
				if (allAddedBenifit.Count > 0 || allRemovedBenefit.Count > 0 || addEquipmentSuitEnhance != null || delEquipmentSuitEnhance != null)
				{
					UIManager.inst.ShowEquipmentSuitBenefitChangeTip(allAddedBenifit, allRemovedBenefit, addEquipmentSuitEnhance, delEquipmentSuitEnhance);
				}
			}
		});
	}
	
	#endregion
	
	private void Dispose()
	{
		benefitContent.Dispose();
	}
	
	#region UIController
	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		this.equipmenItemID = (orgParam as EquipmentForgeSuccessfullyPopup.Parameter).equipmenItemID;
		bagType = (orgParam as EquipmentForgeSuccessfullyPopup.Parameter).bagType;
		
		Init();
	}
	
	public override void OnClose(UIControler.UIParameter orgParam)
	{
		
		Dispose();
		
		base.OnClose(orgParam);
	}
	#endregion
}
