/*
 * One clickable emblem icon in the handbook grid. FeedData stores the emblem and draws its item
 * icon and quality background, clicks are forwarded through OnSelectedHandler, and press and
 * release show and hide the item tip. Select only toggles the highlight object; the owning group
 * decides which icon is selected.
 */
using System;
using UnityEngine;

public class DragonEmblemHandbookComponent : MonoBehaviour
{
	public System.Action<DragonEmblemHandbookComponent> OnSelectedHandler;
	
	public UITexture icon;
	public GameObject selected;
	public DragonEmblemInfo emblemInfo;
	private long _itemId;
	public UITexture background;

	public void FeedData(DragonEmblemInfo info)
	{
		emblemInfo = info;
		UpdateUI();
	}
	
	public void UpdateUI ()
	{
		// New data always starts deselected. If the item lookup fails, icon and background keep
		// what they showed before, but _itemId is already updated for the tip.
		Select = false;
		long itemId = emblemInfo.itemID;
		_itemId = itemId;
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemId);
		if (item == null)
		{
			return;
		}
		Utils.SetItemBackground(background, itemId);
		BuilderFactory.Instance.HandyBuild (icon, item.ImagePath, null, false, true);
	}
	
	public void OnPressItem()
	{
		Utils.DelayShowTip (_itemId, this.transform, 0, 0, 0);
	}
	
	public void OnReleaseItem()
	{
		Utils.StopShowItemTip ();
	}
	
	public bool Select {
		set{
			NGUITools.SetActive(selected, value);
		}
	}
	
	public void OnClick()
	{
		if (OnSelectedHandler != null) {
			OnSelectedHandler(this);
		}
	}
}
