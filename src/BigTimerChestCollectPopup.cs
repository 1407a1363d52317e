/*
 * Shows a timed big chest's reward item, its count and a live countdown, and claims the chest from
 * the server when the button is pressed. OnShow loads the item's config and stores the end time,
 * then a per-second Oscillator tick recomputes the time left from the server clock. OnHide removes
 * that tick, so each show needs a matching hide. A successful claim plays the reward collection
 * animation and a sound, closes the popup and then calls onChestOpen.
 */
using System;
using UnityEngine;
using UI;

public class BigTimerChestCollectPopup : UI.Popup
{
    public class Parameter : UI.Popup.PopupParameter
    {
        public long itemId;
        public int itemCount;
        public long time;
        public long endTime;
    }

    public UITexture TT_Item;
    public UILabel LB_Count;
    public UILabel LB_Name;
    public UILabel LB_Discription;
    public Transform Border;

    public UITexture backgroud;

    private ItemStaticInfo itemInfo;
    private int itemCount;
    private long remainTime;
    private long endTime;

    /// <summary>
    /// Raised only after the server reports success, and after this popup has been closed.
    /// </summary>
    public System.Action onChestOpen;
    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Oscillator.Instance.secondEvent += OnSeconde;
        Parameter param = orgParam as Parameter;
        if (param == null)
            return;

        // itemInfo stays null if the id is unknown; the count label is still set below.
        itemInfo = ConfigManager.inst.DB_Items.GetItem(param.itemId);
        itemCount = param.itemCount;
        remainTime = param.time;
        endTime = param.endTime;

        if (itemInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(TT_Item, itemInfo.ImagePath, null);
            // The description stays empty until the first per-second tick fills it with the
            // countdown.
            LB_Discription.text = string.Empty;
            Utils.SetItemBackground(backgroud, param.itemId);
            Utils.SetItemName(LB_Name, param.itemId);
        }
        LB_Count.text = string.Format("X {0}", itemCount);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        Oscillator.Instance.secondEvent -= OnSeconde;
    }

    public void OnItemClick()
    {
        // Uses itemInfo from OnShow, so it needs a successful OnShow with a known item first.
        Utils.ShowItemTip(itemInfo.internalId, Border);
    }

    public void OnItemPress()
    {
        Utils.DelayShowTip(itemInfo.internalId, Border);
    }

    public void OnItemRelease()
    {
        Utils.StopShowItemTip();
    }

    private void OnSeconde(int time)
    {
        // Derived from the stored end time on each tick rather than counted down, so it keeps
        // following the server clock. Example: endTime 5000 and server time 4700 give 300, which
        // is below 600, so the label turns red.
        remainTime = endTime - NetServerTime.inst.ServerTimestamp;
        if (remainTime < 600)
        {
            LB_Discription.color = Color.red;
        }
        LB_Discription.text = I2.Loc.ScriptLocalization.Get("timed_gift_disappears_in")+ Utils.FormatTime(remainTime, showDays: false, showHours: false, include24Hours: true);
    }
    public void OnButtonClick()
    {
        HubPort portGetChest = MessageHub.inst.GetPortByAction("gift:openBigTimerChest");
        // No request data is sent; the item and count shown in the reward animation come from the
        // state OnShow stored.
        portGetChest.SendRequest(null, (bool success, object orgHt) =>
        {
            if (success)
            {
                //show item
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(this.itemInfo.internalId);
                ItemRewardInfo.Data info = new ItemRewardInfo.Data();
                info.count = itemCount;
                info.icon = itemInfo.ImagePath;
                // The animator's list is cleared first so that only this chest's item is
                // collected.
                RewardsCollectionAnimator.Instance.Clear();
                RewardsCollectionAnimator.Instance.items.Add(info);
                RewardsCollectionAnimator.Instance.CollectItems(true);
                AudioManager.Instance.PlaySound("sfx_harvest_timed_chest", false);
                UIManager.inst.ClosePopup(ID);

                onChestOpen?.Invoke();
            }
        });
    }

    public void OnCloseButtonClick()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
