/*
 * Asks the player to confirm discarding an item. Initialize stores the item and a callback, OnYes
 * closes the popup and then hands the stored item to that callback, and close and No only close
 * it.
 */
using System;


public class DiscardEquipmentPopup : PopupBase
{
	public UITexture m_ItemIcon;
	
	private DB.InventoryItemData m_ItemData = null;
	private Action<DB.InventoryItemData> m_OnYes;


	#region UI event handler
	public void Initialize(DB.InventoryItemData itemData, Action<DB.InventoryItemData> callback)
	{
		m_ItemData = itemData;

		m_OnYes = callback;
	}

	public void OnCloseClick()
	{
		Close();
	}

	public void OnYes()
	{
		// discard the equipment
		Close();

		if (m_OnYes != null)
		{
			m_OnYes(m_ItemData);
		}
	}

	public void OnNo()
	{
		Close();
	}

	#endregion
}
