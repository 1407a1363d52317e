/*
 * HUD button for the grouped tutorial quests. Init shows the button and subscribes to quest
 * removal and change events only when a group quest exists. Each event re-runs ShowTip until the
 * list empties; then the button hides and unsubscribes itself. ShowTip refreshes the done/total
 * count and names the first unfinished quest in a tip that hides after five seconds.
 */
using UnityEngine;
using DB;

public class GroupQuestBtn : MonoBehaviour
{
    public GameObject tip;
    public UILabel tipLabel;
    public UILabel progressLabel;
    public GameObject notifiction;

    public void Init()
    {
        if (DBManager.inst.DB_Quest.GroupQuests.Count > 0)
        {
            gameObject.SetActive(true);
            AddEventHandler();
            ShowTip();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Dispose()
    {
        RemoveEventHandler();
    }

    void RemoveEventHandler()
    {
         DBManager.inst.DB_Quest.onDataRemoved -= UpdateUI;
         DBManager.inst.DB_Quest.onDataChanged -= UpdateUI;
    }

    void AddEventHandler()
    {
        DBManager.inst.DB_Quest.onDataRemoved += UpdateUI;
        DBManager.inst.DB_Quest.onDataChanged += UpdateUI;
    }

    private void UpdateUI(long questId)
    {
        if (DBManager.inst.DB_Quest.GroupQuests.Count == 0)
        {
            gameObject.SetActive(false);
            RemoveEventHandler();
        }
        else
        {
            ShowTip();
        }
    }

	public void ShowTip()
    {
        tip.SetActive(true);
        // The notification marker is on only when the whole group is complete.
        notifiction.SetActive(DBManager.inst.DB_Quest.IsGroupQuestsComplete());
        progressLabel.text = string.Format("{0}/{1}", DBManager.inst.DB_Quest.GroupQuestCompleteCount(), DBManager.inst.DB_Quest.GroupQuests.Count);
        QuestData2 quest = DBManager.inst.DB_Quest.FirstUnCompleteGroupQuest;
        if (quest != null)
        {
            quest.Present.Refresh();
            tipLabel.text = Utils.XLAT(quest.Info.Loc_Name);
            // Invoke calls the method by its name, so renaming HideTip would quietly stop the
            // auto-hide.
            CancelInvoke("HideTip");
            Invoke("HideTip", 5f);
        }
        else
        {
            HideTip();
        }
    }

    /// <summary>
    /// Used when a quest row is clicked: shows the given quest instead of the first unfinished one
    /// and leaves the notification marker untouched.
    /// </summary>
    public void ShowTip(QuestData2 quest)
    {
        tip.SetActive(true);
        progressLabel.text = string.Format("{0}/{1}", DBManager.inst.DB_Quest.GroupQuestCompleteCount(), DBManager.inst.DB_Quest.GroupQuests.Count);
        if (quest != null)
        {
            quest.Present.Refresh();
            tipLabel.text = Utils.XLAT(quest.Info.Loc_Name);
            CancelInvoke("HideTip");
            Invoke("HideTip", 5f);
        }
        else
        {
            HideTip();
        }
    }

    void HideTip()
    {
        tip.SetActive(false);
    }
}
