/*
 * Fills a grid with one entry per scroll-chip item held in a bag, keeps one entry selected, and
 * shows the selected chip's owned and needed counts and the scroll it combines into in a side
 * panel. Init rebuilds everything, and it runs again whenever item data changes or is removed,
 * carrying the selected id across rebuilds. OnSelectedHandler and FeedCurrent move and redraw the
 * selection, and the synthesize and sell buttons act on the current chip. Dispose removes the
 * item-data subscriptions that Init adds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using DB;
using I2.Loc;

public class ScrollChipContent : MonoBehaviour
{
    public GameObject empty;
    public UIGrid grid;
    public EquipmentScrollChipComponent template;
    public UIScrollView scrollView;
    public EquipmentScrollChipComponent leftChip;
    public EquipmentScrollComponent scroll;
    public GameObject questionMark;
    public GameObject leftInfo;
    public Icon requireIcon;
    public UILabel descriptionLabel;
    public Icon tipIcon;
    public UIButton synthesizeBtn;

    List<EquipmentScrollChipComponent> contentList;
    List<ConfigEquipmentScrollChipInfo> currentList;
    EquipmentScrollChipComponent current;
    /// <summary>
    /// Config internalId of the selected chip; it is kept across Init calls so a rebuild reselects
    /// the same chip.
    /// </summary>
    long currentSelectInfoID;
    BagType bagType;

    public void Init(BagType bagType, long selectInfoID = -1)
    {
        ClearGrid();
        this.bagType = bagType;
        current = null;
        // -1, the default, leaves the stored selection id unchanged, so the previously selected
        // chip is sought again.
        if (selectInfoID != -1)
        {
            currentSelectInfoID = selectInfoID;
        }
        var list = ItemBag.Instance.GetConsumableScrollChipItems(bagType);
        currentList = new List<ConfigEquipmentScrollChipInfo>();
        for (int i = 0; i < list.Count; i++)
        {
            var valueInfo = ConfigManager.inst.GetEquipmentScrollChip(bagType).GetDataByItemID(list[i].internalId);
            currentList.Add(valueInfo);
        }

        Sort(currentList);

        empty.SetActive(currentList.Count == 0);
        leftInfo.SetActive(currentList.Count > 0);

        contentList = new List<EquipmentScrollChipComponent>();
        for (int i = 0; i < currentList.Count; i++)
        {
            // Each entry is cloned from the template under the grid and wired to
            // OnSelectedHandler.
            var go = NGUITools.AddChild(grid.gameObject, template.gameObject);
            go.SetActive(true);
            var chipComponent = go.GetComponent<EquipmentScrollChipComponent>();
            chipComponent.OnSelectedHandler = OnSelectedHandler;
            contentList.Add(chipComponent);
            chipComponent.FeedData(new EquipmentScrollChipComponetData(currentList[i], bagType));

            if (chipComponent.chipInfo.internalId == currentSelectInfoID)
            {
                current = chipComponent;
                current.Select = true;
            }
        }
        // If no entry matches the stored id, the first entry after sorting (highest quality, then
        // highest level) is selected; an empty list leaves current null and the side panel
        // untouched.
        if (current==null&&contentList.Count > 0)
        {
            current = contentList[0];
            current.Select = true;
        }
        if (current!=null)
        {
            FeedCurrent();
        }
        Utils.ExecuteInSecs(0.01f,()=> {
            grid.Reposition();
            scrollView.ResetPosition();
        });
        // Removing before adding keeps exactly one subscription per handler even though Init runs
        // again on every item change.
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        DBManager.inst.DB_Item.onDataChanged += OnItemDataChanged;
        DBManager.inst.DB_Item.onDataRemoved -= OnItemDataChanged;
        DBManager.inst.DB_Item.onDataRemoved += OnItemDataChanged;
    }

    public void Dispose()
    {
        DBManager.inst.DB_Item.onDataChanged -= OnItemDataChanged;
        DBManager.inst.DB_Item.onDataRemoved -= OnItemDataChanged;
    }

    /// <summary>
    /// Any item change or removal rebuilds the whole list, ignoring itemID, and reselects
    /// currentSelectInfoID.
    /// </summary>
    void OnItemDataChanged(long itemID)
    {
        Init(bagType, currentSelectInfoID);
    }

    void OnSelectedHandler(EquipmentScrollChipComponent selected)
    {
        // Nothing happens while no chip is current, or when the already-current chip is chosen
        // again.
        if (current!=null)
        {
            if (current.chipInfo.internalId != selected.chipInfo.internalId)
            {
                currentSelectInfoID = selected.chipInfo.internalId;
                current.Select = false;
                current = selected;
                current.Select = true;

                FeedCurrent();
            }
        }
    }

    void FeedCurrent()
    {
        leftChip.FeedData(new EquipmentScrollChipComponetData(current.chipInfo, bagType));

        // The count uses NGUI color tags: with need 5 and own 3 the text is [FF0000]3[-]/5, shown
        // red, and the synthesize button is disabled; with own 5 it is white and the button is
        // enabled.
        var needCount = current.chipInfo.combineReqValue;
        var ownCount = ItemBag.Instance.GetItemCount(current.scrollChipComponentData.ItemInfo.internalId);
        var color = needCount > ownCount ? "[FF0000]" : "[FFFFFF]";
        var text = color + ownCount + "[-]/" + needCount;
        requireIcon.FeedData(new IconData(current.scrollChipComponentData.ItemInfo.ImagePath, new string[] { text }));
        synthesizeBtn.isEnabled = needCount <= ownCount;
        currentSelectInfoID = current.chipInfo.internalId;
        var combineConfig = ConfigManager.inst.GetEquipmentScrollChipCombine(bagType);

        // With exactly one combine target, the panel shows that scroll, its underlined
        // quality-colored name and an item tip on the icon. Any other count shows the chip's own
        // description and a question mark, and a null target list leaves those widgets as they
        // were.
        if (combineConfig.GetCombineTarget(currentSelectInfoID) != null)
        {
            var haveTarget = combineConfig.GetCombineTarget(currentSelectInfoID).Count == 1;
            if (haveTarget)
            {
                var targetID = combineConfig.GetCombineTarget(currentSelectInfoID)[0];
                var targetInfo = ConfigManager.inst.GetEquipmentScroll(bagType).GetData(targetID);
                var itemID = targetInfo.itemID;
                var itemInfo = ConfigManager.inst.DB_Items.GetItem(itemID);
                var qualityColor = EquipmentConst.QULITY_HEX_COLOR_MAP[targetInfo.quality];
                descriptionLabel.text = ScriptLocalization.GetWithMultyContents("forge_armory_scroll_fragments_synthesize_description"
                    , true, "[u][" + qualityColor + "]" + itemInfo.LocName + "[/u]");

                scroll.gameObject.SetActive(true);
                questionMark.SetActive(false);
                scroll.FeedData(new EquipmentScrollComponetData(targetInfo, bagType));
                tipIcon.OnIconClickDelegate = OnIconClick;
                tipIcon.OnIconPressDelegate = OnIconPress;
                tipIcon.OnIconRelaseDelegate = OnIconRelease;
                var iconData = new IconData();
                // The target's item id is stored on the icon's data, where OnIconClick and
                // OnIconPress read it back.
                iconData.Data = itemID;
                tipIcon.data = iconData;
            }
            else
            {
                descriptionLabel.text = current.scrollChipComponentData.ItemInfo.LocDescription;
                scroll.gameObject.SetActive(false);
                questionMark.SetActive(true);
                tipIcon.OnIconClickDelegate = null;
                tipIcon.OnIconPressDelegate = null;
                tipIcon.OnIconRelaseDelegate = null;
            }
        }
    }

    void OnIconClick(Icon icon)
    {
        var data = icon.data as IconData;
        if (data != null && data.Data != null)
        {
            long id = (long)data.Data;

            Utils.ShowItemTip(id, tipIcon.transform, 0, 0);
        }
    }

    void OnIconPress(Icon icon)
    {
        var data = icon.data as IconData;
        if (data != null && data.Data != null)
        {
            long id = (long)data.Data;

            // A press starts a delayed tip; OnIconRelease stops it.
            Utils.DelayShowTip(id, tipIcon.transform, 0, 0);
        }
    }

    void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }

    public void OnSynthesizeClick()
    {
        // The chip info is captured before the request, so the popup still gets it if current is
        // replaced before the reply.
        var info = current.chipInfo;
        EquipmentManager.Instance.CombinScroll(bagType, current.chipInfo.internalId, 1, (ret, data) =>
        {
            if (ret)
            {

                // On success the reply's item_property_id names the new scroll config, which the
                // popup shows; its view callback asks the enclosing EquipmentTreasuryDlg to show
                // that scroll.
                Hashtable ht = data as Hashtable;
                var newScrollInfo = ConfigManager.inst.GetEquipmentScroll(bagType).GetData(Utils.TryParseLong(ht, "item_property_id"));
                UIManager.inst.OpenPopup("Equipment/SynthesizeSuccessfullyPopup", new ScrollChipSynthesizeSuccessfullyPopup.Parameter()
                {
                    bagType = bagType,
                    scrollInfo = newScrollInfo,
                    scrollChipInfo = info,
                    OnViewScroll = (targetSelectInfoID) =>
                    {
                        GetComponentInParent<EquipmentTreasuryDlg>().ViewScroll(targetSelectInfoID);
                    }
                });

            }
        });
    }

    public void OnSellClick()
    {
        var item = ConfigManager.inst.DB_Items.GetItem(current.chipInfo.itemID);
        // UpdateScrollChipInfo reads the popup's itemInfo and progress, which the popup's OnShow
        // sets from this parameter.
        var popup = UIManager.inst.OpenPopup("SellScrollChipPopup", new SellItemBasePopup.Parameter()
        {
            itemInfo = item,
            bagType = bagType,
        }) as SellScrollChipPopup;

        popup.UpdateScrollChipInfo(current.chipInfo);
    }

    void Sort(List<ConfigEquipmentScrollChipInfo> list)
    {
        // Orders by quality, highest first, then by level, highest first: quality 3 level 1 comes
        // before quality 2 level 9.
        list.Sort(delegate (ConfigEquipmentScrollChipInfo x, ConfigEquipmentScrollChipInfo y)
        {
            if (x.quality == y.quality)
            {
                return y.level.CompareTo(x.level);
            }
            else
            {
                return y.quality.CompareTo(x.quality);
            }
        });
    }
}
