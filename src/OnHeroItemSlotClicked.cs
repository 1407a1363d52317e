/*
 * Click handler delegate that receives the clicked slot's DB.InventoryItemData.
 */
using DB;
using MiniJSON;

public delegate void OnHeroItemSlotClicked(DB.InventoryItemData itemData);
