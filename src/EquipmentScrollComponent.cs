/*
 * Shows one equipment scroll as a tile: the picture of the equipment it forges and the frame of
 * the scroll's quality. A click reports the tile to OnSelectedHandler, and press and release show
 * and hide the scroll's tooltip.
 */
using System;
using UnityEngine;

public class EquipmentScrollComponent : ComponentRenderBase
{
	public Action<EquipmentScrollComponent> OnSelectedHandler;

	public UITexture icon;
	public UITexture background;
	public GameObject selected;

	public ConfigEquipmentScrollInfo scrollInfo;
	public EquipmentScrollComponetData scrollComponentData;

	public override void Init()
	{
		this.scrollComponentData = this.data as EquipmentScrollComponetData;
		this.scrollInfo = this.scrollComponentData.equipmentScrollInfo;
		BuilderFactory.Instance.Build((UIWidget)this.icon, scrollInfo.ImagePath(scrollComponentData.bagType));
		BuilderFactory.Instance.Build((UIWidget)this.background, scrollInfo.QualityImagePath);
		this.Select = false;
	}

	public override void Dispose()
	{
		BuilderFactory.Instance.Release((UIWidget)this.icon);
		BuilderFactory.Instance.Release((UIWidget)this.background);
	}

	public bool Select
	{
		set
		{
			if (this.selected != null)
			{
				this.selected.SetActive(value);
			}
		}
	}

	public void OnClick()
	{
		if (null != OnSelectedHandler)
		{
			OnSelectedHandler(this);
		}
	}

	public void OnPressItem()
	{
		Utils.DelayShowTip(scrollInfo.itemID, this.transform, 0L, 0L, 0);
	}

	public void OnReleaseItem()
	{
		Utils.StopShowItemTip();
	}
}

public class EquipmentScrollComponetData : IComponentData
{
	public ConfigEquipmentScrollInfo equipmentScrollInfo;
	public BagType bagType;

	public EquipmentScrollComponetData(ConfigEquipmentScrollInfo equipmentScrollInfo, BagType bagType = BagType.DragonKnight)
	{
		this.equipmentScrollInfo = equipmentScrollInfo;
		this.bagType = bagType;
	}
}
