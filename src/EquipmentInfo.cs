/*
 * Shows one equipment piece in detail: its equipment tile, its benefits, an optional set (suit)
 * row and a gem row. Init stores the bag type and ids and rebuilds the gem and suit rows from
 * prefabs. It then draws the tile and benefits from the inventory item, and repositions the table
 * at the end of the frame. The suit and gem rows are tracked in lists, and each rebuild destroys
 * the previous ones first. DrawEquipment and DrawBenefit expect the item to exist in the bag's
 * inventory.
 */
using DB;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentInfo : MonoBehaviour
{
    public const string SUIT_ITEM_PATH  = "Prefab/UI/Common/EquipmentSuitItem";
    public const string SUIT_GEM_PATH = "Prefab/UI/Common/EquipmentGemItem";

    public EquipmentComponent equipComponent;
    public EquipmentBenefits benefitContent;
    public UITable table;
    public Transform equipmentSuitItemContainer;
    public Transform equipmentGemItemContainer;
    

	private long equipmentID;
	private long itemID;
	private BagType bagType;
    private List<EquipmentSuitItem> allEquipmentSuitItem = new List<EquipmentSuitItem>();   
    List<EquipmentGemItem> _allEquipmentGemItem = new List<EquipmentGemItem>();

    public void Init(BagType bagType, long equipmentID, long itemID)
	{
        // Compared before itemID is overwritten; only a different item resets the scroll view,
        // while a refresh of the same item keeps its scroll position.
        bool equipmentChanged = this.itemID != itemID;
		// bagType has to be assigned before UpdateEquipmentGem, which reads this field to pick the
		// inventory.
		this.bagType = bagType;
		this.equipmentID	= equipmentID;
		this.itemID 	= itemID;
        UpdateEquipmentGem(equipmentID, itemID);
		InventoryItemData inventoryItemData = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(itemID);

        UpdateEquipmentSuitBenefit(bagType, equipmentID, inventoryItemData );   
		DrawEquipment();
		DrawBenefit();
		
		// Deferred to the end of the frame so the table lays out the rows that were just
		// instantiated.
		Utils.ExecuteAtTheEndOfFrame(() =>
		{
			table.Reposition();
            if(equipmentChanged)
                table.GetComponentInParent<UIScrollView>().ResetPosition();
		});
	}

	public void Dispose()
	{
        equipComponent.Dispose();
        benefitContent.Dispose();
    }
	
	void DrawEquipment()
	{
		InventoryItemData item = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(itemID);
		this.equipComponent.FeedData(new EquipmentComponentData(equipmentID, 
        item.enhanced, bagType, item.itemId));
	}

	
	void DrawBenefit()
	{
		InventoryItemData item = DBManager.inst.GetInventory(bagType).GetMyItemByItemID(itemID);
		// Benefits come from the property row for this equipment id at the item's current enhance
		// level.
		ConfigEquipmentPropertyInfo info = ConfigManager.inst.GetEquipmentProperty(bagType).GetDataByEquipIDAndEnhanceLevel(equipmentID, item.enhanced);
		Benefits benefits = info.benefits;
		this.benefitContent.Init(benefits);

    }
    void ClearEquipmentSuitItem()
    {
        foreach(EquipmentSuitItem item in this.allEquipmentSuitItem)
        {
            // Detached before Destroy because Unity destroys objects only after the current frame,
            // and the table would otherwise still lay out the old row.
            item.transform.parent = null;
            UnityEngine.GameObject.Destroy(item.gameObject);
        }
        this.allEquipmentSuitItem.Clear();
    }

    void UpdateEquipmentSuitBenefit(BagType bagType, long equipmentId, InventoryItemData inventoryItemData ) 
    {
        ClearEquipmentSuitItem();
        ConfigEquipmentMainInfo configMainInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmentId);
        // At most one suit row is created, and only when the equipment's config has a nonzero suit
        // group.
        if(configMainInfo != null && configMainInfo.suitGroup != 0)
        {
            // The instance is created before the asset is unloaded on the next line.
            GameObject obj = UnityEngine.GameObject.Instantiate(AssetManager.Instance.Load(SUIT_ITEM_PATH))as GameObject;
            AssetManager.Instance.UnLoadAsset(SUIT_ITEM_PATH);
            obj.transform.SetParent(equipmentSuitItemContainer);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.SetActive(true);
            EquipmentSuitItem item = obj.GetComponent<EquipmentSuitItem>();
            item.SetData(PlayerData.inst.uid, bagType, configMainInfo.suitGroup, inventoryItemData); 
            this.allEquipmentSuitItem.Add(item);
        }
    }

    void ClearEquipmentGemItem()
    {
        foreach(EquipmentGemItem item in this._allEquipmentGemItem)
        {
            item.transform.parent = null;
            UnityEngine.GameObject.Destroy(item.gameObject);
        }
        this._allEquipmentGemItem.Clear();
    }

    /// <summary>
    /// Unlike the suit row, a gem row is always created.
    /// </summary>
    void UpdateEquipmentGem(long equipmentInternalId, long itemId)
    {
        ClearEquipmentGemItem();
        GameObject obj = UnityEngine.GameObject.Instantiate(AssetManager.Instance.Load(SUIT_GEM_PATH))as GameObject;
        AssetManager.Instance.UnLoadAsset(SUIT_GEM_PATH);
        obj.transform.SetParent(equipmentGemItemContainer);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.SetActive(true);
        EquipmentGemItem item = obj.GetComponent<EquipmentGemItem>();
        // When the inventory returns data for this item, the row is filled from it; otherwise it
        // is filled from the bag type and equipment id.
        var gemData = DBManager.inst.GetInventory(bagType).GetByItemID(PlayerData.inst.uid, itemId);
        if(gemData != null)
            item.SetData(gemData, true);
        else 
            item.SetData(bagType, equipmentInternalId);

        this._allEquipmentGemItem.Add(item);
    }
}
