/*
 * Draws one dungeon bag slot from a DungenItemRenderData. Init shows the lock object for locked
 * slots, and for unlocked slots shows the item image and count, or hides both objects when the
 * slot is empty. A click toggles the selection highlight and reports the renderer to
 * OnSelectedItemDelegate, but only for slots holding an item and only when a delegate is set.
 */
using System;
using UnityEngine;
using DB;
using PrivetorRemote.Models;

public class DungenItemRender : ComponentRenderBase {
	public UISprite 	selectedImage;
	public UITexture 	itemImage;
	public UILabel 		amountLabel;
	public GameObject	lockedObj;
	public GameObject	unlockedObj;

	public Action<DungenItemRender> OnSelectedItemDelegate;

	public int index;

	public DungenItemRenderData renderData;

	public override void Dispose ()
	{
		base.Dispose ();
		// Clearing the delegate drops the reference to whoever registered it.
		OnSelectedItemDelegate = null;
	}

	public override void Init ()
	{
		renderData = data as DungenItemRenderData;
		if(renderData.locked) {
			lockedObj.SetActive (true);
			unlockedObj.SetActive (false);
		}
		else {
			lockedObj.SetActive (false);
			unlockedObj.SetActive (true);
			if(renderData.bagInfo != null) {
				ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem (renderData.bagInfo.itemId);
				BuilderFactory.Instance.HandyBuild(itemImage, itemInfo.ImagePath, null);
				amountLabel.text = renderData.bagInfo.count.ToString ();
			}else {
				unlockedObj.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Starts as true, and the setter only touches the sprite on a change, so setting true first
	/// leaves selectedImage as it is.
	/// </summary>
	private bool _selected = true;

	public bool Selected
	{
		get
		{
			return _selected;
		}
		set
		{
			if (_selected != value)
			{
				_selected = value;
				NGUITools.SetActive (selectedImage.gameObject, _selected);	
			}
		}
	}

	public long ItemID 
	{
        get
        {
			// Reads the base data directly, so bagInfo must be non-null here or this getter
			// throws.
			DungenItemRenderData itemData = data as DungenItemRenderData;
			long itemId = itemData.bagInfo.itemId;
			return itemId;
        }
	}

	public void OnItemClickHandler() 
	{
		if(renderData.bagInfo != null) {
			if (OnSelectedItemDelegate != null) {
				// The flag flips before the delegate runs, so the handler sees the new selection
				// state.
				Selected = !Selected;
				OnSelectedItemDelegate (this);
			}
		}
	}
}

public class DungenItemRenderData : IComponentData {
	public DB.DragonKnightDungeonData.BagInfo bagInfo;
	public int index;
	public bool locked;

	public DungenItemRenderData (DB.DragonKnightDungeonData.BagInfo bagInfo, int index, bool locked) {
		this.bagInfo = bagInfo;
		this.index = index;
		this.locked = locked;
	}
}
