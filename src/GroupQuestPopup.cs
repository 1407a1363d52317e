/*
 * Popup that shows either the completed or the uncompleted group quest view, depending on whether
 * the whole group is complete. It makes this choice each time it is shown and after each claim.
 * The claim button asks the quest manager to claim the group and redraws in the completion
 * callback.
 */
using UI;
using UnityEngine;

public class GroupQuestPopup : Popup
{
    public GroupQuestComplete completeStatus;
    public GroupQuestUncomplete unCompleteStatus;

    public class Parameter : Popup.PopupParameter
    {
        public Parameter() { }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        UpdateUI();
    }

    public void UpdateUI()
    {

        // An empty group asks the popup to close.
        if (DB.DBManager.inst.DB_Quest.GroupQuests.Count < 1)
        {
            UIManager.inst.ClosePopup(ID);
        }
        if (DB.DBManager.inst.DB_Quest.IsGroupQuestsComplete())
        {
            completeStatus.gameObject.SetActive(true);
            unCompleteStatus.gameObject.SetActive(false);
            completeStatus.UpdateUI();
        }
        else
        {
            completeStatus.gameObject.SetActive(false);
            unCompleteStatus.gameObject.SetActive(true);
            unCompleteStatus.UpdateUI();
        }
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }

    public void OnClaimBtnClick()
    {
        PlayerData.inst.QuestManager.ClaimGroupQuest(() =>
        {
            UpdateUI();
        });
    }
}
