/*
 * Shows one equipment piece as a tile: its item icon and the frame of its quality. Init reads an
 * EquipmentComponentData, whose table entries were resolved when the data was built.
 */
using UnityEngine;

public class EquipmentComponent : ComponentRenderBase
{
	public UITexture icon;
	public UITexture background;

	public EquipmentComponentData componentData;

	public override void Init()
	{
		this.componentData = this.data as EquipmentComponentData;
		BuilderFactory.Instance.Build((UIWidget)this.icon, componentData.itemInfo.ImagePath);
		BuilderFactory.Instance.Build((UIWidget)this.background, componentData.equipmentInfo.QualityImagePath);
	}

	public override void Dispose()
	{
		BuilderFactory.Instance.Release((UIWidget)this.icon);
		BuilderFactory.Instance.Release((UIWidget)this.background);
	}
}

public class EquipmentComponentData : IComponentData
{
	public long equipmentID;
	public int enhanced;
	public BagType bagType;
	public long itemId;
	public ConfigEquipmentMainInfo equipmentInfo;
	public ItemStaticInfo itemInfo;

	/// <summary>
	/// equipmentID is the internal id in the bag's equipment table; itemId is the inventory item
	/// (0 for a piece that is not owned).
	/// </summary>
	public EquipmentComponentData(long equipmentID, int enhanced, BagType bagType, long itemId)
	{
		this.equipmentID = equipmentID;
		this.enhanced = enhanced;
		this.bagType = bagType;
		this.itemId = itemId;
		this.equipmentInfo = ConfigManager.inst.GetEquipmentMain(bagType).GetData(equipmentID);
		this.itemInfo = ConfigManager.inst.DB_Items.GetItem(equipmentInfo.itemID);
	}
}
