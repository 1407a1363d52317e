/*
 * Shows the scroll just combined from chips and offers to combine the same chip again when enough
 * remain. It can also hand the scroll's id back to the caller through OnViewScroll. OnShow copies
 * the Parameter fields before Init uses them.
 */
using UnityEngine;
using System.Collections;

public class ScrollChipSynthesizeSuccessfullyPopup : UI.Popup
{
    public class Parameter : PopupParameter
    {
        public ConfigEquipmentScrollInfo scrollInfo;
        public ConfigEquipmentScrollChipInfo scrollChipInfo;
        public System.Action<long> OnViewScroll;
        public BagType bagType;
    }

    public EquipmentScrollComponent scrollComponent;
    public UIButton synthesizeBtn;

    ConfigEquipmentScrollInfo info;
    ConfigEquipmentScrollChipInfo chipInfo;
    System.Action<long> OnViewScroll;
    BagType bagType;

    void Init()
    {
        scrollComponent.FeedData(new EquipmentScrollComponetData(info, bagType));
        var needCount = chipInfo.combineReqValue;
        var ownCount = ItemBag.Instance.GetItemCount(chipInfo.itemID);
        // Synthesize-again is enabled only when the owned count of the chip's item reaches
        // combineReqValue.
        synthesizeBtn.isEnabled = needCount <= ownCount;
    }

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // orgParam must be a Parameter; any other type makes the cast null and these field reads
        // throw.
        info = (orgParam as Parameter).scrollInfo;
        chipInfo = (orgParam as Parameter).scrollChipInfo;
        OnViewScroll = (orgParam as Parameter).OnViewScroll;
        bagType = (orgParam as Parameter).bagType;
        Init();
    }

    public override void OnHide(UI.UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnCloseBtnClick()
    {
        UI.UIManager.inst.ClosePopup(ID);
    }

    public void OnViewBtnClick()
    {
        // The popup is closed before OnViewScroll receives the scroll's internalId.
        UI.UIManager.inst.ClosePopup(ID);
        if (OnViewScroll != null)
        {
            OnViewScroll.Invoke(info.internalId);
        }
    }

    public void OnSynthesizeClick()
    {
        EquipmentManager.Instance.CombinScroll(bagType, chipInfo.internalId, 1, (ret, data) =>
        {
            if (ret)
            {
                // A success closes this popup and opens a fresh one for the new scroll, passing on
                // the same chip info and callback, so repeated combines chain.
                UI.UIManager.inst.ClosePopup(ID);

                Hashtable ht = data as Hashtable;
                var newScrollInfo = ConfigManager.inst.GetEquipmentScroll(bagType).GetData(Utils.TryParseLong(ht, "item_property_id"));
                UI.UIManager.inst.OpenPopup("Equipment/SynthesizeSuccessfullyPopup", new Parameter()
                {
                    bagType = bagType,
                    scrollInfo = newScrollInfo,
                    scrollChipInfo = chipInfo,
                    OnViewScroll = OnViewScroll
                });
            }
        });
    }
}
