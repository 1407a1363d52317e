/*
 * Shows the alliance-war reward rules: a title, a description, and one AllianceRewardGroupRender
 * per rank range read from the DB_AllianceWarRewards config. Each config row's alliance and
 * individual reward lists are filtered into item-to-count maps and handed to a group render. On
 * close, each group clears its own rows before it is destroyed.
 */
using static Reward;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class AllianceRewardInstructionPopup : Popup
{
    private const string TITLE = "alliance_warfare_reward_rules_title";
    private const string TIP_DIS = "alliance_warfare_reward_rules_description";
    public UILabel popupTitle;
    public UILabel tip;
    public UITable table;
    public UIScrollView scrollView;
    public GameObject groupTemplate;

    private List<AllianceRewardsInfo> dataList;
    private List<AllianceRewardGroupRender> grouplist = new List<AllianceRewardGroupRender>();

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        dataList = ConfigManager.inst.DB_AllianceWarRewards.GetDatas();
        // With no config rows, nothing is built and the labels keep their prefab text.
        if (dataList == null)
            return;
        UpdateUI();
    }
    
    void UpdateUI()
    {
        popupTitle.text = Utils.XLAT(TITLE);
        tip.text = Utils.XLAT(TIP_DIS);
        UpdateView();
        // Runs after all groups are added, so the scroll view starts at the top of the new
        // content.
        scrollView.ResetPosition();
    }

    void UpdateView()
    {
        for (int i = 0; i < dataList.Count; i++)
        {
            var itemObj = GameObject.Instantiate(groupTemplate) as GameObject;
            itemObj.transform.parent = table.transform;
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = Vector3.one;
            itemObj.SetActive(true);

            var groupRender = itemObj.GetComponent<AllianceRewardGroupRender>();

            AllianceRewardGroupData groupData = new AllianceRewardGroupData();
            groupData.rankMin = dataList[i].rank_min;
            groupData.rankMax = dataList[i].rank_max;
            groupData.fund = dataList[i].fund;
            groupData.honor = dataList[i].honor;

            Dictionary<ItemStaticInfo, int> allianceItems = new Dictionary<ItemStaticInfo, int>();
            Dictionary<ItemStaticInfo, int> individualItems = new Dictionary<ItemStaticInfo, int>();

            var allianceRewards = dataList[i].allianceRewards.GetRewards();
            for (int j = 0; j < allianceRewards.Count; j++)
            {
                RewardsValuePair reward = allianceRewards[j];
                // Entries with a non-positive id or count, and ids with no item in DB_Items, are
                // skipped.
                if (reward.internalID > 0 && reward.value > 0)
                {
                    ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(reward.internalID);
                    int itemCount = reward.value;
                    if (null != info)
                    {
                        // Dictionary.Add throws ArgumentException if the same item appears twice
                        // in one reward list.
                        allianceItems.Add(info, itemCount);
                    }
                }
            }
            groupData.allianceRewards = allianceItems;

            var inidividualRewards = dataList[i].individualRewards.GetRewards();
            for (int j = 0; j < inidividualRewards.Count; j++)
            {
                RewardsValuePair reward = inidividualRewards[j];
                if (reward.internalID > 0 && reward.value > 0)
                {
                    ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(reward.internalID);
                    int itemCount = reward.value;
                    if (null != info)
                    {
                        individualItems.Add(info, itemCount);
                    }
                }
            }
            groupData.individualRewards = individualItems;
            groupRender.FeedData(groupData);
            grouplist.Add(groupRender);
        }
        // Lays out all groups once, after every one has been added and filled.
        table.Reposition();
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        ClearData();
    }

    void ClearData()
    {
        for (int i = 0; i < grouplist.Count; i++)
        {
            grouplist[i].gameObject.transform.parent = null;
            // The group's own ClearData releases and destroys its item, fund and honor rows before
            // the group object goes.
            grouplist[i].ClearData();
            grouplist[i].gameObject.SetActive(false);
            Destroy(grouplist[i].gameObject);
        }
        grouplist.Clear();
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
