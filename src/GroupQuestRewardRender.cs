/*
 * Shows one group reward in an icon cell with the reward's image, name and count; it casts the
 * reward to ConsumableReward.
 */
using UnityEngine;

public class GroupQuestRewardRender : MonoBehaviour
{

    public Icon icon;

    public void UpdateUI(QuestReward reward)
    {
        ConsumableReward con = reward as ConsumableReward;
        icon.FeedData(new IconData(con.GetRewardIconName(), new[] { con.GetRewardTypeName(), con.GetValueText() }));
    }
}
