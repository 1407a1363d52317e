/*
 * Uses an altar summon item by opening the altar summon dialog with this item's internal id.
 */
using UnityEngine;
using UI;

public class ItemAltarSummonUse : ItemBaseUse
{
	public ItemAltarSummonUse (long id, bool isShopItem = false) : base (id, isShopItem)
	{
	}

	public ItemAltarSummonUse (string id, bool isShopItem = false) : base (id, isShopItem)
	{
	}

	protected override void CustomUse (System.Action<bool, object> resultHandler = null)
	{
		base.CustomUse (resultHandler);

		// item_internal is 0 when the handler was built as a shop item, so in that case the dialog
		// receives 0.
		UIManager.inst.OpenDlg("AltarSummon/AltarSummonDialog", 
			new AltarSummonDlg.Parameter(){itemId = item_internal}, 
			true,true,true);
	}
}
