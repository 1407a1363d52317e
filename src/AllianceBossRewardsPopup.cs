/*
 * Lists alliance boss rank rewards as a scrolling table of pooled row renderers. Each row is one
 * rank tier from configuration, combined with the currently summoned boss's definition. The table
 * is filled only when a boss is summoned. Each fill returns the earlier rows to the pool before
 * building new ones.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class AllianceBossRewardsPopup : Popup
{
    public UIScrollView scrollView;
    public UITable table;
    public GameObject itemPrefab;
    public GameObject itemRoot;

    private Dictionary<string, AllianceBossRewardItemRenderer> itemDict = new Dictionary<string, AllianceBossRewardItemRenderer>();
    private GameObjectPool itemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);

        // The pool must be bound to the prefab and root before ShowRankRewardContent asks it for
        // rows.
        itemPool.Initialize(itemPrefab, itemRoot);

        if (AllianceBuildUtils.isAllianceBossSummoned())
        {
            ShowRankRewardContent();
        }
    }

    void ShowRankRewardContent()
    {
        ClearData();

        var rankRewardList = ConfigManager.inst.DB_AllianceBossRankReward.GetAllianceBossRankRewardInfoList();
        for (int i = 0; i < rankRewardList.Count; ++i)
        {
            AllianceBossRewardItemRenderer itemRenderer = CreateItemRenderer(rankRewardList[i]);
            // Rows are keyed by the tier id, so a duplicate id in the config list would make
            // Dictionary.Add throw.
            itemDict.Add(rankRewardList[i].id, itemRenderer);
        }
        
        Reposition();
    }

    private void ClearData()
    {
        foreach (KeyValuePair<string, AllianceBossRewardItemRenderer> pair in itemDict)
        {
            GameObject go = pair.Value.gameObject;
            go.SetActive(false);
            itemPool.Release(go);
        }
        itemDict.Clear();
        // After releasing every row to the pool, the pool itself is cleared.
        itemPool.Clear();
    }

    AllianceBossRewardItemRenderer CreateItemRenderer(AllianceBossRankRewardInfo info)
    {
        // The boss is read again for every row, so all rows share the same boss definition.
        DB.AllianceBossData bossData = DB.DBManager.inst.DB_AllianceBoss.GetAllianceBossData();
        AllianceBossInfo bossInfo = ConfigManager.inst.DB_AllianceBoss.Get(bossData.BossId);

        GameObject itemGameObject = itemPool.AddChild(table.gameObject);

        itemGameObject.SetActive(true);
        AllianceBossRewardItemRenderer itemRenderer = itemGameObject.GetComponent<AllianceBossRewardItemRenderer>();
        itemRenderer.SetData(bossInfo, info);
        return itemRenderer;
    }

    void Reposition()
    {
        table.repositionNow = true;
        table.Reposition();
        scrollView.ResetPosition();

        // Switching the scroll view object off and back on makes its components run their disable
        // and enable callbacks after the layout change.
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);

    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
