/*
 * Panel for the overall ranking of a round event. UpdateUI builds the first-place reward icons
 * once from the event's total-rank data. The buttons open the rank popup or the full overall
 * reward popup with that same data.
 */
using UI;
using UnityEngine;

public class ActivityTotalRank : MonoBehaviour
{
    public Icon template1;
    public Icon template2;
    public UIGrid grid;
    public UIScrollView scrollView;
    public UILabel rankLabel;

    /// <summary>
    /// After the first successful build, every later UpdateUI call returns immediately.
    /// </summary>
    private bool inited = false;

    private ActivityBaseData data;

    public void UpdateUI(ActivityBaseData data)
    {
        if (inited)
        {
            return;
        }

        this.data = data;
        ClearGrid();

        rankLabel.text = string.Format(Utils.XLAT("event_rank_num"), 1);

        // The data must be a RoundActivityData, because its total-rank lists are read without a
        // null check.
        var activityData = data as RoundActivityData;
        var items = activityData.TotalRankTopOneItems;
        var rewards = activityData.TotalRankTopOneRewardItems;

        rankLabel.text = string.Format(Utils.XLAT("event_rank_num"), 1);

        // One icon per first-place reward item is cloned from template1, with the count looked up
        // by item id and shown as "X count".
        for (int i = 0; i < items.Count; i++)
        {
            long item_id = items[i];
            long value = rewards[item_id];
            GameObject obj;
            obj = NGUITools.AddChild(grid.gameObject, template1.gameObject);
            obj.SetActive(true);
            ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(item_id);
            Icon icon = obj.GetComponent<Icon>();
            IconData iconData = new IconData(info.ImagePath, new string[2] { info.LocName, "X" + value.ToString() });
            iconData.Data = item_id;
            icon.OnIconClickDelegate = OnIconClick;
            icon.OnIconPressDelegate = OnIconPress;
            icon.OnIconRelaseDelegate = OnIconRelease;
            icon.FeedData(iconData);
        }

        grid.Reposition();
        // The scroll view is reset after a 0.01-second delay, once grid.Reposition has placed the
        // new icons.
        Utils.ExecuteInSecs(0.01f, () =>
        {
            scrollView.ResetPosition();
        });
        inited = true;
    }

    private void OnIconClick(Icon icon)
    {
        var data = icon.data as IconData;
        if (data != null)
        {
            long itemId = (long)data.Data;
            Utils.ShowItemTip(itemId, icon.mBorder);
        }
    }

    private void OnIconPress(Icon icon)
    {
        var data = icon.data as IconData;
        if (data != null)
        {
            long itemId = (long)data.Data;
            Utils.DelayShowTip(itemId, icon.mBorder);
        }
    }

    private void OnIconRelease(Icon icon)
    {
        Utils.StopShowItemTip();
    }

    /// <summary>
    /// Opens the rank popup in overall mode (isStepRank false) for this event.
    /// </summary>
    public void OnHistoryRankBtnClick()
    {
        TimeLimitActivityRankPopup.Parameter par = new TimeLimitActivityRankPopup.Parameter();
        par.isStepRank = false;
        par.data = data;
        UIManager.inst.OpenPopup("Activity/ActivityRankPopup", par);
    }

    /// <summary>
    /// Sends the same parameters and opens the same popup as OnHistoryRankBtnClick.
    /// </summary>
    public void OnStrongestHistoryBtnClick()
    {
        TimeLimitActivityRankPopup.Parameter par = new TimeLimitActivityRankPopup.Parameter();
        par.isStepRank = false;
        par.data = data;
        UIManager.inst.OpenPopup("Activity/ActivityRankPopup", par);
    }

    /// <summary>
    /// isTotalReward true makes the shared reward popup list overall rankings rather than stage
    /// rewards.
    /// </summary>
    public void OnAllRewardBtnClick()
    {
        var par = new TimeLimitAllRewardPopup.Parameter() { isTotalReward = true, subTitleString = Utils.XLAT("event_overall_rankings_name") };
        par.data = data;
        UIManager.inst.OpenPopup("Activity/TimeLimitAllRewardPopup", par);
    }

    private void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }
}
