/*
 * Fills the completion view of the group popup. The grid is emptied and the scroll view reset,
 * then the group rewards of the first group quest become reward cells cloned from the template.
 * Nothing changes when there are no group quests.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using UIControllers.NewTips;

public class GroupQuestComplete : MonoBehaviour
{
    public UILabel title;
    public UIGrid grid;
    public GroupQuestRewardRender template;
    public UIScrollView scrollView;
    public UILabel descriptionLabel;

    public void UpdateUI()
    {
        List<QuestData2> data = DB.DBManager.inst.DB_Quest.GroupQuests;
        if (data.Count < 1)
        {
            return;
        }
        var rewardlist = QuestGroupReward.CreateReward(data[0].QuestID);

        ClearGrid();
        scrollView.ResetPosition();
        for (int i = 0; i < rewardlist.Count; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, template.gameObject);
            go.SetActive(true);
            GroupQuestRewardRender render = go.GetComponent<GroupQuestRewardRender>();
            render.UpdateUI(rewardlist[i]);
        }

        title.text = Utils.XLAT("advanced_tutorial_uppercase_title");
        descriptionLabel.text = Utils.XLAT("advanced_tutorial_complete_description");
        // Repositioning is deferred by 0.01 seconds, so it runs after the new children are added
        // rather than in the same call.
        Utils.ExecuteInSecs(0.01f, () => {
            grid.Reposition();
        });
    }

    void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }

}
