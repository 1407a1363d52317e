using System.Collections;
using UI;
using UnityEngine;

/// <summary>
/// The forge button under the scroll details: it forges the selected scroll's equipment and can
/// be pressed only while the player holds that scroll and the bag's forge queue is free. The new
/// piece is shown in the forge success popup.
/// </summary>
public class EquipmentForgeBottom : MonoBehaviour
{
	public UIButton forgeBtn;

	private BagType bagType;
	private ConfigEquipmentScrollInfo scrollInfo;

	/// <summary>
	/// Scroll id 0 means nothing is selected: the button is disabled.
	/// </summary>
	public void Init(BagType bagType, long scrollID)
	{
		this.bagType = bagType;
		scrollInfo = scrollID != 0 ? ConfigManager.inst.GetEquipmentScroll(bagType).GetData(scrollID) : null;
		forgeBtn.isEnabled = scrollInfo != null
			&& ItemBag.Instance.GetItemCount(scrollInfo.itemID) > 0
			&& EquipmentManager.Instance.GetOwnForgeQueue(bagType) > 0;
	}

	public void Dispose()
	{
		scrollInfo = null;
	}

	public void OnForgeBtnClick()
	{
		if (scrollInfo == null)
			return;
		long scrollID = scrollInfo.internalId;
		forgeBtn.isEnabled = false;
		BagType forgedBagType = bagType;
		EquipmentManager.Instance.Forge(bagType, scrollID, (ret, data) =>
		{
			if (ret)
			{
				UIManager.inst.OpenPopup("Equipment/EquipmentForgeSuccessfullyPopup", new EquipmentForgeSuccessfullyPopup.Parameter()
				{
					equipmenItemID = Utils.TryParseLong(data as Hashtable, "item_id"),
					bagType = forgedBagType
				});
			}
			// The scroll is spent now (or the request failed): redraw the button from the new state.
			if (this != null && scrollInfo != null && scrollInfo.internalId == scrollID)
				Init(bagType, scrollID);
		});
	}
}
