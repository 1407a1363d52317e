/*
 * One row in the uncompleted group list: it shows a quest's localized name and a toggle that is
 * checked when its status is 1. Clicking an unchecked row follows the quest's HUD link, closes all
 * popups and shows that quest in the HUD group button's tip.
 */
using UnityEngine;

public class GroupQuestRender : MonoBehaviour
{
    public UIToggle toggle;
    public UILabel contentLabel;
    public UIEventTrigger trigger;

    private QuestData2 quest;
    BasePresent present;

    public void UpdateUI(QuestData2 quest)
    {
        this.quest = quest;
        var questPresent = quest.Present;
        questPresent.Refresh();
        contentLabel.text = Utils.XLAT(quest.Info.Loc_Name);
        toggle.Set(quest.Status == 1);
        if (quest.Status == 1)
        {
            trigger.enabled = false;
        }
        else
        {
            trigger.enabled = true;
            trigger.onClick.Add(new EventDelegate(OnClick));
        }
    }

    public void OnClick()
    {
        var info = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfo(quest.Info.LinkHudId);
        if (info != null)
        {
            LinkerHub.Instance.Distribute(info.Param);
        }
        UI.UIManager.inst.CloseAllPopup();
        UI.UIManager.inst.publicHUD.mGroupQuestBtn.ShowTip(quest);
        return;
    }

}
