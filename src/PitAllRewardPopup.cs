/*
 * Popup listing every rank reward of either the kingdom boss or this exploration event, chosen by
 * the FuncType in its Parameter. On show it hides the template row, clones one PitRewardItem per
 * reward row into the table, then lays the table out and resets the scroll view's position.
 * Clicking an icon shows an item tip at once, pressing starts a delayed tip, and releasing stops
 * it.
 */
using DB;
using UI;
using UnityEngine;
using System;

public class PitAllRewardPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public FuncType funcType;
    }

    [SerializeField] UIScrollView _scrollView;
    [SerializeField] UITable _tableContainer;
    [SerializeField] PitRewardItem _rewardItemTemplate;
    Parameter param;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // Callers must pass a Parameter instance, because UpdateUI reads funcType from it without
        // a null check.
        param = orgParam as Parameter;
        _rewardItemTemplate.gameObject.SetActive(false);
        UpdateUI();
    }

    void UpdateUI()
    {
        switch (param.funcType)
        {
            case FuncType.KingdomBoss:
                foreach (var item in ConfigManager.inst.DB_KingdomBossReward.AllRankReward)
                {
                    PitRewardItem iconItem = CreatePitRewardItem();
                    iconItem.SetData(item, OnIconClick, OnIconPress, OnIconRelease);
                }
                break;
            case FuncType.Pit:
                foreach (var item in ConfigManager.inst.DB_AbyssRankReward.AllRankReward)
                {
                    PitRewardItem iconItem = CreatePitRewardItem();
                    iconItem.SetData(item, OnIconClick, OnIconPress, OnIconRelease);
                }
                break;
            // Any other FuncType adds no rows.
            default:
                break;
        }
        _tableContainer.Reposition();
        _scrollView.ResetPosition();
    }

    void OnIconClick(Icon icon)
    {
        var data = icon.data as IconData;
        if (data != null)
        {
            // The unboxing cast succeeds only if Data holds a boxed long.
            long itemID = (long)data.Data;
            Utils.ShowItemTip(itemID, icon.mBorder);
        }
    }

    void OnIconPress(Icon icon)
    {
        var data = icon.data as IconData;
        if (data != null)
        {
            long itemID = (long)data.Data;
            Utils.DelayShowTip(itemID, icon.mBorder);
        }
    }

    void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    PitRewardItem CreatePitRewardItem()
    {
        // Each clone is parented after it is created and reset to zero position and unit scale, so
        // the table can place it.
        GameObject item = UnityEngine.Object.Instantiate(_rewardItemTemplate.gameObject);
        item.SetActive(true);
        item.transform.SetParent(_tableContainer.transform);
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        return item.GetComponent<PitRewardItem>();
    }

    public void OnButtonCloseClicked()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
