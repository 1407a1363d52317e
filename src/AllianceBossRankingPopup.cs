/*
 * Popup that lists the alliance boss damage ranking. On show it first requests alliance member
 * info and, on success, requests the damage rank for the portal's kingdom and alliance. The reply
 * maps user ids to scores; entries are sorted by score descending and each gets a pooled row
 * renderer, and the player's own rank is shown separately. Rows are returned to the pool on hide
 * and before each reload, and _isDestroy keeps late replies from touching a destroyed popup.
 */
using DB;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class AllianceBossRankingPopup : Popup
{
    /// <summary>
    /// Set in OnDestroy so the request callbacks do nothing once the popup is gone.
    /// </summary>
    private bool _isDestroy = false;
    /// <summary>
    /// One ranking entry; rankTime is the same for every entry, taken from the boss data's CTime.
    /// </summary>
    public class RankingData
    {
        public long uid;
        public long score;
        public int rankTime;
    }

    public UIScrollView scrollView;
    public UITable table;
    public GameObject itemPrefab;
    public GameObject itemRoot;
    public GameObject itemContainer;
    public UILabel noRankTipInfo;
    public UILabel individualRank;
    public UIButton viewRewardBtn;

    /// <summary>
    /// Rows keyed by their rank as a string, so ClearData can return every row to the pool.
    /// </summary>
    private Dictionary <string, AllianceBossRankingItemRenderer> itemDict = new Dictionary<string, AllianceBossRankingItemRenderer>();
    private GameObjectPool itemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // The pool is set up on each show before any rows are created.
        itemPool.Initialize(itemPrefab, itemRoot);
        ShowAllianceBossRankingInfo();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        ClearData();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnViewRewardBtnPressed()
    {
        UIManager.inst.OpenPopup("Alliance/AllianceBossRewardsPopup", null);
    }

    /// <summary>
    /// Clears the old rows and own-rank text, updates the reward button, then requests the damage
    /// ranking; without portal data no request is made.
    /// </summary>
    void ShowRankInfoList()
    {
        individualRank.text = string.Empty;
        ClearData();
        UpdateViewRewardBtnState();

        AllianceBossData abd = DBManager.inst.DB_AllianceBoss.GetAllianceBossData();
        AlliancePortalData pdata = DBManager.inst.DB_AlliancePortal.GetAlliancePortalData();
        if (pdata == null) return;

        Hashtable postData = new Hashtable();
        postData.Add("kingdom_id", pdata.WorldId);
        postData.Add("alliance_id", pdata.AllianceId);
        MessageHub.inst.GetPortByAction("alliance:loadBossDamageRank").SendRequest(postData, (bool ret, object data) =>
            {
                if (ret && !_isDestroy)
                {
                    // A missing boss record gives time 0, which the row renders as an empty date.
                    int rankTime = abd != null ? (int)abd.CTime : 0;
                    Hashtable ht = data as Hashtable;
                    if (ht != null && ht.Count > 0)
                    {
                        itemContainer.SetActive(true);
                        individualRank.gameObject.SetActive(true);
                        noRankTipInfo.gameObject.SetActive(false);
                        List<RankingData> rankingDataList = new List<RankingData>();
                        System.Collections.IDictionaryEnumerator dataEnumerator = ht.GetEnumerator();
                        while (dataEnumerator.MoveNext())
                        {
                            long uid = 0;
                            long score = 0;
                            // A key or value that fails to parse leaves uid or score at 0.
                            long.TryParse(dataEnumerator.Key.ToString(), out uid);
                            long.TryParse(dataEnumerator.Value.ToString(), out score);
                            RankingData rankingData = new RankingData();
                            rankingData.rankTime = rankTime;
                            rankingData.uid = uid;
                            rankingData.score = score;
                            rankingDataList.Add(rankingData);
                        }
                        ShowRankingDetails(rankingDataList);
                    }
                    else
                    {
                        // An empty or non-Hashtable reply hides the list and own rank and shows
                        // the no-ranking tip.
                        itemContainer.SetActive(false);
                        individualRank.gameObject.SetActive(false);
                        noRankTipInfo.gameObject.SetActive(true);
                    }
                    Reposition();
                }
            }, true);
    }

    void ShowRankingDetails(List<RankingData> rankingDataList)
    {
        rankingDataList.Sort(SortByScore);
        for (int i = 0; i < rankingDataList.Count; ++i)
        {
            RankingData rankingData = rankingDataList[i];
            if (rankingData != null)
            {
                // Ranks are 1-based positions after sorting: scores 900, 500 and 700 become ranks
                // 1 (900), 2 (700) and 3 (500).
                int rank = i + 1;
                AllianceBossRankingItemRenderer itemRenderer = CreateItemRenderer(rank, rankingData.uid, rankingData.score, rankingData.rankTime);
                itemDict.Add(rank.ToString(), itemRenderer);

                // If the player is not in the list, the own-rank label stays empty.
                if (rankingData.uid == PlayerData.inst.uid)
                {
                    individualRank.text = string.Format(Utils.XLAT("event_fallen_knight_my_ranking"), rank);
                }
            }
        }
    }

    AllianceBossRankingItemRenderer CreateItemRenderer(int rank, long uid, long score, int rankTime)
    {
        GameObject item = itemPool.AddChild(table.gameObject);
        item.SetActive(true);
        AllianceBossRankingItemRenderer itemRenderer = item.GetComponent<AllianceBossRankingItemRenderer>();
        itemRenderer.SetData(rank, uid, score, rankTime);
        return itemRenderer;
    }

    /// <summary>
    /// Each row is deactivated and released to the pool before the dictionary and pool are cleared.
    /// </summary>
    void ClearData()
    {
        foreach (KeyValuePair<string, AllianceBossRankingItemRenderer> pair in itemDict)
        {
            GameObject itemGo = pair.Value.gameObject;
            itemGo.SetActive(false);
            itemPool.Release(itemGo);
        }
        itemDict.Clear();
        itemPool.Clear();
    }

    void Reposition()
    {
        table.repositionNow = true;
        table.Reposition();
        scrollView.ResetPosition();
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }

    /// <summary>
    /// The reward button is enabled only when an alliance boss is currently summoned.
    /// </summary>
    void UpdateViewRewardBtnState()
    {
        viewRewardBtn.isEnabled = AllianceBuildUtils.isAllianceBossSummoned();
    }

    void ShowAllianceBossRankingInfo()
    {
        Hashtable postData = new Hashtable();
        postData["alliance_id"] = PlayerData.inst.allianceId;
        //请求联盟成员信息
        MessageHub.inst.GetPortByAction("Alliance:getAllianceMemberInfo").SendRequest(postData, (ret, data) =>
        {
            if (ret && !_isDestroy)
            {
                ShowRankInfoList();
            }
        }, false);
    }

    void OnDestroy()
    {
        _isDestroy = true;
    }

    /// <summary>
    /// Compares b to a, which sorts higher scores first.
    /// </summary>
    public int SortByScore(RankingData a, RankingData b)
    {
        return b.score.CompareTo(a.score);
    }
}
