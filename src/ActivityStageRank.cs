/*
 * Panel listing the top-rank rewards of one event stage. UpdateUI clones one icon per reward item
 * into the grid, wires tip handlers and resets the scroll. The button opens the full stage reward
 * popup with the same data.
 */
using I2.Loc;
using UI;
using UnityEngine;

public class ActivityStageRank : MonoBehaviour
{
    public Icon template1;
    public Icon template2;
    public UIGrid grid;
    public UIScrollView scrollView;
    public UILabel rankLabel;

    /// <summary>
    /// Set after the first build; every later UpdateUI call returns at once, even with different
    /// data.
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
        // The data must implement IRankUIRewardData; the result is used without a null check.
        var rewardData = data as IRankUIRewardData;
        ClearGrid();

        var items = rewardData.GetRankTopOneItems();
        var rewards = rewardData.GetRankTopOneRewardItems();

        // The label always shows rank 1, the rank these rewards belong to.
        rankLabel.text = string.Format(Utils.XLAT("event_rank_num"),1);
        
        // Each reward item gets one icon cloned from template1 with its name and "X count". The
        // count is looked up by item id.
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
            icon.FeedData(iconData);
            icon.OnIconClickDelegate = OnIconClick;
            icon.OnIconPressDelegate = OnIconPress;
            icon.OnIconRelaseDelegate = OnIconRelease;
        }

        grid.Reposition();
        // The scroll view is reset about 0.01 seconds later, after grid.Reposition has laid out
        // the new children.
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

    public void OnViewAllRewardBtnClick()
    {
        // isTotalReward false asks the shared reward popup for stage rewards instead of overall
        // rewards.
        var par = new TimeLimitAllRewardPopup.Parameter() { isTotalReward = false, subTitleString = Utils.XLAT("event_stage_ranking_reward") };
        par.data = data;
        UIManager.inst.OpenPopup("Activity/TimeLimitAllRewardPopup", par);
    }

    private void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }
}
