/*
 * Popup for an event that has not started yet. OnOpen takes the event's UI data from the parameter
 * and fills the name, description, event icon and the top-rank reward icons. While it is open, it
 * closes itself when ActivityManager signals that a new time-limit round has started, and it
 * releases its texture and handler on close.
 */
using UI;
using UnityEngine;

public class ActivityNotStartPopup : Popup
{
    public ActivityItemRenderer item;
    public Icon[] icons;
    public UILabel title;
    public UILabel desc;
    public UITexture moreItems;

    private ActivityBaseUIData baseData;

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // The parameter must be this class's Parameter; any other type gives null and fails on the
        // next line.
        var param = orgParam as Parameter;
        baseData = param.baseData;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // baseData must be a RoundActivityUIData whose Data is a RoundActivityData, because both
        // casts below are used without checks.
        RoundActivityUIData data = baseData as RoundActivityUIData;

        title.text = data.GetName();
        desc.text = data.GetNormalDesc();
        
        item.FeedData(baseData.GetUnstartIconData());

        BuilderFactory.Instance.HandyBuild(moreItems, Utils.GetUITextPath() + "item_mystery_box");

        var d = data.Data as RoundActivityData;
        var items = d.TotalRankTopOneItems;
        var rewards = d.TotalRankTopOneRewardItems;

        // Shows at most icons.Length rewards, in list order. Example: five items with three icons
        // fills icons 0 to 2 and drops the rest. The reward count is looked up by item id.
        for (var i = 0; i < items.Count; i++)
        {
            if (i < icons.Length)
            {
                icons[i].FeedData(GetIconData(items[i], rewards[items[i]]));
                icons[i].OnIconClickDelegate = OnIconClick;
                icons[i].OnIconPressDelegate = OnIconPress;
                icons[i].OnIconRelaseDelegate = OnIconRelease;
            }
            else
                break;
        }

        // Removing first keeps a repeated UpdateUI from subscribing OnCloseHandler twice.
        RemoveEventHandler();
        AddEventHandler();
    }

    /// <summary>
    /// Click shows the item tip at once, press shows it after a delay, and release hides it. Icons
    /// without an item id are ignored.
    /// </summary>
    private void OnIconClick(Icon icon)
    {
        IconData data = icon.data as IconData;
        if (data != null)
        {
            if (data.Data != null)
            {
                long itemId = (long) data.Data;
                Utils.ShowItemTip(itemId, icon.mBorder);
            }
        }
    }

    private void OnIconPress(Icon icon)
    {
        IconData data = icon.data as IconData;
        if (data != null)
        {
            if (data.Data != null)
            {
                long itemId = (long) data.Data;
                Utils.DelayShowTip(itemId, icon.mBorder);
            }
        }
    }

    private void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    private IconData GetItemIconDatai(long itemId)
    {
        IconData data = new IconData();
        data.image = Utils.GetUITextPath() + "gatherspeed";
        data.contents = new string[2];
        data.contents[0] = "Test";
        data.contents[1] = "Test";
        data.Data = itemId;
        return data;
    }

    private void OnStartActivityHandler()
    {
        OnCloseHandler();
    }

    /// <summary>
    /// The count line reads "X n" only when the event's ranking is open; otherwise it is left
    /// empty.
    /// </summary>
    private IconData GetIconData(long item_id,long count)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(item_id);
        IconData data = new IconData();
        data.image = info.ImagePath; 
        data.contents = new string[2];
        data.contents[0] = info.LocName;
        data.Data = item_id;

        RoundActivityData d = baseData.Data as RoundActivityData;
        if(d.IsOpenRanking)
            data.contents[1] = "X " + count.ToString();
        else
        {
            data.contents[1] = string.Empty;
        }

        return data;
    }

    private void AddEventHandler()
    {
        ActivityManager.Intance.OnTimeLimitActivityStartNewRound += OnCloseHandler; 
    }

    private void RemoveEventHandler()
    {
        ActivityManager.Intance.OnTimeLimitActivityStartNewRound -= OnCloseHandler;
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        item.Dispose();
        RemoveEventHandler();
        // Frees the mystery-box texture that UpdateUI built.
        BuilderFactory.Instance.Release(moreItems);
        baseData = null;
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public class Parameter : Popup.PopupParameter
    {
        public ActivityBaseUIData baseData;
    }
}
