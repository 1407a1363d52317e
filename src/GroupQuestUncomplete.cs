/*
 * Fills the in-progress view of the group popup. The description comes from the group of the first
 * group quest, each group quest gets a row cloned from the template, and the title appends
 * done/total, so 2 of 5 gives " (2/5)". Grid layout is deferred by 0.01 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupQuestUncomplete : MonoBehaviour
{
    public UILabel title;
    public UIGrid grid;
    public GroupQuestRender template;
    public UIScrollView scrollView;
    public UILabel descriptionLabel;

    public void UpdateUI()
    {
        List<QuestData2> data = DB.DBManager.inst.DB_Quest.GroupQuests;
        var quest = ConfigManager.inst.DB_Quest.GetData(data[0].QuestID);
        var group = ConfigManager.inst.DB_QuestGroup.GetData(quest.groupId);
        descriptionLabel.text = Utils.XLAT(group.loc_name_id);
        ClearGrid();
        scrollView.ResetPosition();
        for (int i = 0; i < data.Count; i++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, template.gameObject);
            go.SetActive(true);
            GroupQuestRender render = go.GetComponent<GroupQuestRender>();
            render.UpdateUI(data[i]);
        }
        // The count is appended after localizing, so the localized title needs no placeholders.
        title.text = string.Format(Utils.XLAT("advanced_tutorial_uppercase_title") + " ({0}/{1})", DB.DBManager.inst.DB_Quest.GroupQuestCompleteCount(), DB.DBManager.inst.DB_Quest.GroupQuests.Count);
        Utils.ExecuteInSecs(0.01f, () =>
        {
            grid.Reposition();
        });

    }

    void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }


}
