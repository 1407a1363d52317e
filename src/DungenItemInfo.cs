/*
 * Fills a detail panel for one dungeon bag item with its name, description and total weight, and
 * highlights one of several arrow sprites. Its discard button opens the discard popup capped at
 * the whole stack.
 */
using UnityEngine;
using UI;

public class DungenItemInfo : MonoBehaviour {
	public UISprite[] arrows;

	public UILabel itemName;
	public UILabel itemDiscription;
	public UILabel weight;

	private DB.DragonKnightDungeonData.BagInfo bagInfo;

	/// <summary>
	/// The property is write-only: only the arrow at the given index is shown, so an index outside
	/// the array hides them all.
	/// </summary>
	public int ArrowIndex {
		set {
			for(int i =0;i < arrows.Length;i++){
				if(i == value) {NGUITools.SetActive (arrows[i].gameObject,true);}
				else {NGUITools.SetActive (arrows[i].gameObject,false);}
			}
		}
	}

    public void OnDiscardBtnClick()
    {
        // The stack count is passed as the amount, which the discard popup uses as its maximum.
        UIManager.inst.OpenPopup("DragonKnight/DungeonInventoryDiscardPopup",
        new DungeonInventoryDiscardPopup.Parameter()
        {
            item_id = bagInfo.itemId,

            // discard all
            amount = bagInfo.count
        });
    }

    public void InitUI(DB.DragonKnightDungeonData.BagInfo bagInfo, int arrowIndex) {
		this.bagInfo = bagInfo;
		ArrowIndex = arrowIndex;
		var itemInfo = ConfigManager.inst.DB_Items.GetItem(bagInfo.itemId);
		itemName.text = itemInfo.LocName;
		itemDiscription.text = itemInfo.LocDescription;
		// Weight is per-unit weight times stack size, e.g. weight 15 with 4 items shows 60.
		weight.text = Utils.FormatThousands ((itemInfo.DungeonWeight * bagInfo.count).ToString());
	}
}
