/*
 * Shows the current round's score targets as up to five step reward icons, with a progress bar and
 * a live countdown. UpdateUI spreads the reward items across the target scores. Update then
 * refreshes the remaining time every frame from the stored event data.
 */
using I2.Loc;
using UnityEngine;

public class ActivityStepReward : MonoBehaviour
{
    public UIWidget step1;
    public UIWidget step2;
    public UIWidget stepParent;
    public Icon stepReward1;
    public Icon stepReward2;
    public Icon stepReward3;
    public Icon stepReward4;
    public Icon stepReward5;
    public UIButton helpBtn;
    public UILabel nameLabel;
    public UILabel timeLabel;
    public UIProgressBar progressSlider;

    /// <summary>
    /// Nothing in this class reads or writes requireScore3.
    /// </summary>
    private int requireScore3;
    private RoundActivityData activityData;
    public void UpdateUI(RoundActivityData activityData)
    {
        this.activityData = activityData;
        progressSlider.value = activityData.ProgressValue;
        var items = activityData.CurrentRoundRewardItems;
        var keys = activityData.CurrentItems;
        var scores = activityData.CurrentRoundTargetScores;
        // Splits the items evenly across the score targets, so scores must be non-empty and no
        // longer than the item list. Example: 10 items and 5 scores give gap 2, so items 0 and 1
        // show scores[0], items 2 and 3 show scores[1], and so on.
        int gap = keys.Count / scores.Count;
        int index = 0;
        for (int i = 0; i < keys.Count; i++)
        {
            SetItem(i,scores[Mathf.Min(index, scores.Count - 1)],keys[i], items[keys[i]]);
            if ((i + 1) % gap == 0)
                index++; 
        }
        nameLabel.text = Utils.XLAT("event_points_target_bonus");
    }

    /// <summary>
    /// Only indexes 0 to 4 have an icon; a higher index leaves icon null, and that item is skipped.
    /// </summary>
    private void SetItem(int index,long score,long itemId, long value)
    {
        Icon icon = null;
        switch (index)
        {
            case 0:
                icon = stepReward1;
                break;
            case 1:
                icon = stepReward2;
                break;
            case 2:
                icon = stepReward3;
                break;
            case 3:
                icon = stepReward4;
                break;
            case 4:
                icon = stepReward5;
                break;
        }
        if (icon != null)
        {
            ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
            // The three lines are the item name, the target score with thousands separators, and
            // "X count".
            IconData data = new IconData(info.ImagePath, new string[3] { info.LocName, Utils.FormatThousands(score.ToString()), "X" + value.ToString() });
            data.Data = itemId;
            icon.OnIconClickDelegate = OnIconClick;
            icon.OnIconPressDelegate = OnIconPress;
            icon.OnIconRelaseDelegate = OnIconRelease;
            icon.FeedData(data);
        }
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
    /// Relies on UpdateUI having set activityData before the first frame the component is active.
    /// </summary>
    private void Update()
    {
        timeLabel.text = Utils.FormatTime(activityData.RemainTime, false, false, true);
    }

    private void OnDispose()
    {
        stepReward1.Dispose();
        stepReward2.Dispose();
        stepReward3.Dispose();
        stepReward4.Dispose();
        stepReward5.Dispose();
    }
}
