/*
 * Shows the dungeon bag as a grid five cells wide, with used slots and carried capacity against
 * their limits. InitUI runs on show and whenever the dungeon record changes or is removed. It
 * reuses or creates one render per cell, feeds each a bag entry or null, and clears selection and
 * hides the info panel. Clicking a cell moves the shared info panel to just after that cell's row;
 * deselecting hides the panel.
 */
using System;
using System.Collections.Generic;
using DB;
using UI;



public class DragonKnightDungeonInventoryPopup : Popup {
    public const string POPUP_TYPE = "DragonKnight/DragonKnightDungeonInventoryPopup";
    /// <summary>
    /// Cells per row; it sets the cell count, the info panel's position and the column passed to
    /// the panel.
    /// </summary>
    private const int ITEM_COUNT = 5;
    public DungenItemRender itemRender;
    public DungenItemInfo info;
    public UIDiv div;
    public UILabel bagCount;
    public UILabel capacityLabel;
    private DungenItemRender selectedRender;
    /// <summary>
    /// Renders by cell index; the list only grows, and existing renders are refilled on each
    /// InitUI.
    /// </summary>
    private List<DungenItemRender> displayList = new List<DungenItemRender>();

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        InitUI();
        // Subscribed after the first InitUI; OnHide removes both handlers.
        DBManager.inst.DB_DragonKnightDungeon.onDataChanged += OnDungeonChanged;
        DBManager.inst.DB_DragonKnightDungeon.onDataRemove += OnDungeonChanged;
    }

    private void OnDungeonChanged(DB.DragonKnightDungeonData dungeonData) {
        InitUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);
        DBManager.inst.DB_DragonKnightDungeon.onDataChanged -= OnDungeonChanged;
        DBManager.inst.DB_DragonKnightDungeon.onDataRemove -= OnDungeonChanged;
    }

    public void OnCloseBtnClick() {
        UIManager.inst.ClosePopup(ID, null);
    }

    private void InitUI() {
        long bagAmount = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0).BagAmount;
        long capacity = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0).Capacity;
        info.gameObject.SetActive(false);
        Dictionary<long, DB.DragonKnightDungeonData.BagInfo> bagItem =
            DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(0).BagData;
        // Rounds the larger of the slot limit and the entry count down to whole rows of five, then
        // adds two rows. bagAmount 12 with 3 entries gives (12/5 + 2) * 5 = 20 cells, and
        // bagAmount 10 also gives 20.
        int displayAmount = (Math.Max((int)bagAmount, bagItem.Count) / ITEM_COUNT + 2) * ITEM_COUNT;
        List<DB.DragonKnightDungeonData.BagInfo> tmpBags = new List<DB.DragonKnightDungeonData.BagInfo>();
        // Entries fill cells from index 0 in the dictionary's enumeration order.
        foreach (var bagInfo in bagItem) {
            tmpBags.Add(bagInfo.Value);
        }
        for (int i = 0; i < displayAmount; i++) {
            DungenItemRender render;
            DB.DragonKnightDungeonData.BagInfo bagInfo = i < tmpBags.Count ?
                tmpBags[i] : null;
            if (i >= displayList.Count) {
                var cell = NGUITools.AddChild(div.gameObject, itemRender.gameObject);
                cell.SetActive(true);
                render = cell.GetComponent<DungenItemRender>();
                displayList.Add(render);
            }else {
                render = displayList[i];
            }
            render.OnSelectedItemDelegate = OnItemClickHandler;
            // The last flag is true only for empty cells at or beyond bagAmount; with bagAmount
            // 12, cells 12 to 19 get it.
            DungenItemRenderData renderData = new DungenItemRenderData(bagInfo, i, bagInfo == null && i >= bagAmount);
            render.FeedData(renderData);
            render.Selected = false;
            render.index = i;
        }
        div.Reposition();

        int curBagCount = DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(0).CurrentBagCount;
        bagCount.text = Utils.FormatThousands(curBagCount.ToString()) + "/" + Utils.FormatThousands(bagAmount.ToString());
        // Each count turns red once it reaches or passes its limit, e.g. 12/12.
        bagCount.color = curBagCount >= bagAmount ? UnityEngine.Color.red : UnityEngine.Color.white;
        long curCapacity =
            DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData(0).CurrentBagCapacity;
        capacityLabel.text = Utils.FormatThousands(curCapacity.ToString()) + "/" + Utils.FormatThousands(capacity.ToString());
        capacityLabel.color = curCapacity >= capacity ? UnityEngine.Color.red : UnityEngine.Color.white;
    }

    /// <summary>
    /// Reads the clicked cell's Selected state. On select it deselects a different previous cell
    /// and places the panel at the end of the selected row: index 7 gives sibling (7/5 + 1) * 5 =
    /// 10 and column 7 % 5 = 2. With five or fewer cells the sibling index is the cell count.
    /// </summary>
    private void OnItemClickHandler(DungenItemRender select) {
        if (select.Selected) {
            if (selectedRender != null && select.index != selectedRender.index) {
                selectedRender.Selected = false;
            }
            this.selectedRender = select;
            info.gameObject.SetActive(true);
            int siblingIndex = displayList.Count > ITEM_COUNT ? (this.selectedRender.index / ITEM_COUNT + 1) * ITEM_COUNT : displayList.Count;
            info.transform.SetSiblingIndex(siblingIndex);
            info.InitUI(this.selectedRender.renderData.bagInfo, this.selectedRender.index % ITEM_COUNT);
        }else {
            info.gameObject.SetActive(false);
        }
        div.Reposition();
    }
}
