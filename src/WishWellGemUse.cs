/*
 * Wish well gem use. With more than one gem in the bag it opens the quantity popup; otherwise it
 * uses a single gem directly. Both routes report to OnHandlePayload, which decodes the returned
 * data into the WishWellPayload instance only on success.
 */
using UnityEngine;
using System;
using UI;

public class WishWellGemUse : ItemBaseUse {

	public WishWellGemUse(long id,bool isShopItem = false) : base(id, isShopItem)
	{
	}

	public WishWellGemUse(string id, bool isShopItem = false) : base(id, isShopItem)
	{
	}

	protected override void CustomUse (Action<bool, object> resultHandler)
	{
        var itemCount = ItemBag.Instance.GetItemCount(Info.internalId);
        if (itemCount > 1)
        {
            ItemUseOrBuyPopup.Parameter parameter = new ItemUseOrBuyPopup.Parameter();
            parameter.item_id = Info.internalId;
            parameter.onUseOrBuyCallBack = OnHandlePayload;
            UIManager.inst.OpenPopup("ItemUseOrBuyPopup", parameter);
        }
        else
        {
            ItemBag.Instance.UseItem(Info.internalId, 1, null, OnHandlePayload);
        }
	}

	private void OnHandlePayload(bool ret, object data)
	{
		if (ret) {
			WishWellPayload.Instance.Decode ( data);
		}
	}
}
