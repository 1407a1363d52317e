/*
 * Shows a room chest's item, count, description and weight each time the popup is shown. It then
 * checks whether taking the chest fits the bag by total weight and by slot count, and shows either
 * the fits status or a warning. Opening sends the open-chest request and, on success, clears the
 * room's chests, marks the current room event completed and closes. The inventory button swaps
 * this popup for the dungeon inventory popup.
 */
using PrivetorRemote.Models;
using System;
using UnityEngine;
using UI;

public class DungeonOpenChestPopup : Popup
{
	public class Parameter : PopupParameter
    {
		public RoomChest roomChest;
    }
    public const string POPUP_TYPE = "DragonKnight/DungeonOpenChestPopup";

    [SerializeField]
    private Panel panel;

	private RoomChest roomChest;

	#region UnityCallbacks

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		// The chest is re-read on every show, so the panel always reflects the latest parameter.
		roomChest = (orgParam as Parameter).roomChest;
		InitUI();
	}
		
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
	}

	#endregion UnityCallbacks
		
	public void OnCloseBtnClick() 
	{ 
		UIManager.inst.ClosePopup(ID); 
	}

	public void OnOpenBtnClick()
	{
		RequestManager.inst.SendRequest("dragonKnight:openDungeonChest", null, delegate (bool success, object result) {
			if (success) {
				DragonKnightSystem.Instance.RoomManager.CurrentRoom.ClearAllChest();
				DragonKnightSystem.Instance.RoomManager.CurrentRoomEventCompelted();
				UIManager.inst.ClosePopup(ID);
			}
		});
	}
	public void OnInventoryBtnClick()
	{
		UIManager.inst.ClosePopup(ID);

		UIManager.inst.OpenPopup("DragonKnight/DragonKnightDungeonInventoryPopup", 
		null);
	}

	private void InitUI(){
		var itemInfo = ConfigManager.inst.DB_Items.GetItem(roomChest.itemId);
		BuilderFactory.Instance.HandyBuild(panel.itemImage, itemInfo.ImagePath, null);
		panel.itemName.text = itemInfo.LocName;
		panel.itemValue.text = "X" + roomChest.itemCount;
		panel.itemDescription.text = itemInfo.LocDescription;
        panel.weight.text = (itemInfo.DungeonWeight * roomChest.itemCount).ToString();
		var dragonKnightDungeonData = DB.DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData ();
		var dragonKnightData = DB.DBManager.inst.DB_DragonKnight.GetDragonKnightData ();
		long capacity = dragonKnightData.Capacity;
		// A new slot is needed only when the item isn't already in the bag; an existing stack
		// keeps the slot count unchanged.
		bool addCount = DB.DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData ().BagData.ContainsKey (itemInfo.internalId) ? false : true;
		int totalCount = dragonKnightDungeonData.CurrentBagCount + (addCount ? 1 : 0);
		// E.g. capacity 100, current load 70 and a chest of 6 items weighing 5 each: 70 + 30 = 100
		// fits.
		bool capacityMatch = capacity >= itemInfo.DungeonWeight * roomChest.itemCount + dragonKnightDungeonData.CurrentBagCapacity;
		// E.g. 8 slots used plus 1 new item gives 9, which must not exceed BagAmount.
		bool amountMatch = totalCount <= dragonKnightData.BagAmount;
		if (capacityMatch && amountMatch) {
			panel.capacityStatus.SetActive (true);
			panel.unCapactyStatus.SetActive (false);
		}else{
			panel.capacityStatus.SetActive (false);
			panel.unCapactyStatus.SetActive (true);
            // If weight fits, the failure must be slots, so the slots-full text shows; otherwise
            // the capacity-full text shows, even when slots are also full.
            panel.warningLabel.text = capacityMatch ? Utils.XLAT("dragon_knight_satchel_slots_full_description") : Utils.XLAT("dragon_knight_satchel_capacity_full_description");
        }
	}

    [Serializable]
    protected class Panel
	{
        public UITexture itemImage;
        public UILabel itemName;
        public UILabel itemValue;
        public UILabel itemDescription;
        public UILabel weight;
        public GameObject capacityStatus;
        public GameObject unCapactyStatus;
        public UILabel warningLabel;
    }
}
