/*
 * Shows the details of one scroll. Given a scroll id, it loads the scroll config and redraws the
 * equipment preview, the scroll, base stats at enhance level 0 and the cost rows. It also adds one
 * gem item, plus a set-bonus item when the equipment belongs to a suit group. Id 0 hides the panel
 * but is still passed on to bottom. Gem and suit items are instantiated from prefabs on every
 * Init, tracked in two lists, and the previous ones are destroyed first.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;

public class EquipmentForgeInfo : MonoBehaviour
{
	public const string SUIT_ITEM_PATH = "Prefab/UI/Common/EquipmentSuitItem";
	public const string SUIT_GEM_PATH = "Prefab/UI/Common/EquipmentGemItem";
	
	public EquipmentComponent   	equipComponent;
	public EquipmentScrollComponent scrollEquipment;
	public EquipmentBenefits     	benefitContent;
	
	public UICompnent.RequireComponent	require;
	public EquipmentForgeBottom     bottom;
	public UITable 		table;
	public UIScrollView scrollView;
	public Transform 	equipmentSuitItemContainer;
	public Transform 	equipmentGemItemContainer;

	private ConfigEquipmentScrollInfo scrollInfo;

	/// <summary>
	/// Together with holding the scroll, this decides the flag passed to every cost row.
	/// </summary>
	public bool showOwn = true;
	private bool showOwnMessage;
	
	private BagType bagType;
	
	private List<EquipmentSuitItem> allEquipmentSuitItem = new List<EquipmentSuitItem>();
	private List<EquipmentGemItem> _allEquipmentGemItem = new List<EquipmentGemItem>();

	public void Init(BagType bagType, long scrollID = 0)
	{
		this.bagType = bagType;
		
		if(scrollID != 0)
		{
			this.gameObject.SetActive(true);

			scrollInfo = ConfigManager.inst.GetEquipmentScroll(bagType).GetData(scrollID);

			// True only when at least one of the scroll item is in the bag and showOwn is set.
			showOwnMessage = (ItemBag.Instance.GetItemCount(scrollInfo.itemID) > 0 && showOwn);

			// The gem item gets the current scrollView field. On later calls that is the view
			// found by GetComponentInParent in the previous call.
			UpdateEquipmentGem(bagType, scrollInfo);

			UpdateEquipmentSuitBenefit(bagType, scrollInfo.equipmenID);

			DrawEquipment();
			DrawScroll();
			DrawBenefit();
			DrawRequire(showOwnMessage);
			
			// The table is repositioned after a short delay rather than at once; the null check
			// covers the table being destroyed before then.
			Utils.ExecuteInSecs(0.01f, () => {if (table != null) table.Reposition();});
			// The field is replaced by the nearest UIScrollView above this object.
			scrollView = this.gameObject.GetComponentInParent<UIScrollView>();
			if (scrollView != null)
			{
				scrollView.ResetPosition();
			}
		}
		else
		{
			this.gameObject.SetActive(false);
		}

		// bottom is initialized on both branches, receiving 0 when the panel is hidden.
		if(bottom != null)
		{
			bottom.Init(this.bagType, scrollID);
		}
	}

	public void Dispose()
	{
		equipComponent.Dispose();
		scrollEquipment.Dispose();
		benefitContent.Dispose();
		
		if(bottom != null)
		{
			bottom.Dispose();
		}
	}

	private void DrawEquipment()
	{
		var inventoryItem = DBManager.inst.GetInventory(bagType).GetMyItemByInternalID(scrollInfo.equipmenID);
		// Unowned equipment previews at enhance level 0 with item id 0. An owned copy supplies its
		// enhance level and item id.
		equipComponent.FeedData(new EquipmentComponentData(scrollInfo.equipmenID, inventoryItem == null ? 0 : inventoryItem.enhanced, bagType, inventoryItem == null ? 0 : inventoryItem.itemId));
	}

	private void DrawScroll()
	{
		scrollEquipment.FeedData(new EquipmentScrollComponetData(scrollInfo, bagType));
	}

	private void DrawBenefit()
	{
		// Always uses the enhance level 0 entry, so the base stats of freshly forged gear are
		// shown.
		Benefits benefit = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(scrollInfo.equipmenID, 0).benefits;
		benefitContent.Init(benefit);
	}
	
	/// <summary>
	/// Rows are added in this order: a queue row only when GetOwnForgeQueue returns 0, a steel row
	/// when the base steel value is positive, then one row per material.
	/// </summary>
	private void DrawRequire(bool showOwnMessage)
	{
		List<RequireComponentData.RequireElement> elements = new List<RequireComponentData.RequireElement>();

		int queue = EquipmentManager.Instance.GetOwnForgeQueue(bagType);
		if(queue == 0)
		{
			elements.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.QUEUE, 1, 0, showOwnMessage));
		}

		ConfigEquipmentPropertyInfo info = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(scrollInfo.equipmenID, 0);

		if(info.steelValue > 0)
		{
			// The base steel value goes through the calc_crafting_steel_cost benefit calculation
			// and is then truncated by the long cast. For example, 850.7 becomes 850.
			long steelgot = (long)ConfigManager.inst.DB_BenefitCalc.GetFinalData(info.steelValue, "calc_crafting_steel_cost");
			elements.Add(new RequireComponentData.RequireElement(RequireComponentData.Requirement.STEEL, steelgot, 0, showOwnMessage));
		}

		List<Materials.MaterialElement> materials = scrollInfo.Materials.GetMaterials();
		for(int i = 0; i < materials.Count; ++i)
		{
			elements.Add(new RequireComponentData.RequireElement(
				RequireComponentData.Requirement.ITEM, 
				materials[i].amount, 
				materials[i].internalID, 
				showOwnMessage));
		}

		require.FeedData(new RequireComponentData(bagType, elements));
	}

	#region Equipment suit benefit

	private void ClearEquipmentSuitItem()
	{
		foreach (var target in allEquipmentSuitItem)
		{
			// Detached before Destroy because Unity destroys objects at the end of the frame, so
			// the old item would otherwise still sit under the container this frame.
			target.transform.parent = null;
			UnityEngine.Object.Destroy(target.gameObject);
		}
		allEquipmentSuitItem.Clear();
	}

	private void UpdateEquipmentSuitBenefit(BagType bagType, long equipmentId)
	{
		ClearEquipmentSuitItem();
		ConfigEquipmentMainInfo item = ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmentId);
		
		if (item != null && item.suitGroup != 0)
		{
			// The prefab is loaded, instantiated and its asset unloaded; the instance is kept.
			// SetParent keeps world position, so local scale and position are reset afterwards.
			var child = GameObject.Instantiate(AssetManager.Instance.Load(SUIT_ITEM_PATH)) as GameObject;
			AssetManager.Instance.UnLoadAsset(SUIT_ITEM_PATH);
			child.transform.SetParent(equipmentSuitItemContainer, true);
			child.transform.localScale = Vector3.one;
			child.transform.localPosition = Vector3.zero;
			child.SetActive(true);
			var equipmentItemTemplate = child.GetComponent<EquipmentSuitItem>();
			equipmentItemTemplate.SetData(PlayerData.inst.uid, bagType, item.suitGroup);
			allEquipmentSuitItem.Add(equipmentItemTemplate);
		}
	}

	#endregion

	#region Equipment Gem
	private void ClearEquipmentGemItem()
	{
		foreach (var target in _allEquipmentGemItem)
		{
			target.transform.parent = null;
			UnityEngine.Object.Destroy(target.gameObject);
		}
		_allEquipmentGemItem.Clear();
	}

	private void UpdateEquipmentGem(BagType bagType,ConfigEquipmentScrollInfo scrollInfo)
	{
		ClearEquipmentGemItem();
		
		// Unlike the suit item, a gem item is created for every scroll and given the whole scroll
		// config.
		var child = GameObject.Instantiate(AssetManager.Instance.Load(SUIT_GEM_PATH)) as GameObject;
		AssetManager.Instance.UnLoadAsset(SUIT_GEM_PATH);
		child.transform.SetParent(equipmentGemItemContainer, true);
		child.transform.localScale = Vector3.one;
		child.transform.localPosition = Vector3.zero;
		child.SetActive(true);
		var equipmentItemTemplate = child.GetComponent<EquipmentGemItem>();
		equipmentItemTemplate.SetData(bagType, scrollInfo, scrollView);
		_allEquipmentGemItem.Add(equipmentItemTemplate);
	}

	#endregion
}
