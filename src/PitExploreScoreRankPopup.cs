/*
 * Popup for the live score leaderboard. On show it hides the summary labels and the empty hint,
 * then requests the current rankings. It parses the player's own rank and score plus the ranked
 * list, builds one row per entry from a template under a table, and shows the summary. Rows get
 * their rank from their order in the server list, starting at 1. An empty or missing list shows
 * the no-rank hint instead of rows.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class PitExploreScoreRankPopup  : Popup
{
    [SerializeField] private UILabel _MyRank;
    [SerializeField] private UILabel _MyScore;
    [SerializeField] private UITable _Table;
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private GameObject _RankItemTemplate;
    [SerializeField] private GameObject _NoRankHint;

    /// <summary>
    /// Both stay 0 until parsed, and 0 is what the labels show when the server omits them.
    /// </summary>
    private int mMyRank;
    private long mMyScore;
    private List<PitScoreRankData> mRankDataList;

    void UpdateUI()
    {
        _MyRank.text = string.Format("{0} {1}", Utils.XLAT("leader_board_rank"), mMyRank);
        _MyScore.text = string.Format("{0} {1}", Utils.XLAT("event_fire_kingdom_your_fossils_collected"), mMyScore);

        // The hint shows when no list arrived or the list has no entries.
        NGUITools.SetActive(_NoRankHint, mRankDataList == null || mRankDataList.Count == 0);
        NGUITools.SetActive(_MyRank.gameObject, true);
        NGUITools.SetActive(_MyScore.gameObject, true);

        if (mRankDataList != null && mRankDataList.Count > 0)
        {
            // Old rows are removed before new ones are added from the template.
            UIUtils.ClearTable(_Table);

            foreach (PitScoreRankData mRankData in mRankDataList)
            {
                GameObject rankItemGo = NGUITools.AddChild(_Table.gameObject, _RankItemTemplate);
                // Each copy is activated explicitly, so it shows even when the template object is
                // inactive.
                NGUITools.SetActive(rankItemGo, true);
                PitExploreScoreRankItemComponent itemComp = rankItemGo.GetComponent<PitExploreScoreRankItemComponent>();
                // Each row gets its own data object wrapping one entry.
                itemComp.FeedData(new PitExploreScoreRankItemComponentData(){rankData = mRankData});
            }

            // The table is laid out first and the scroll view reset afterwards, so scrolling
            // starts from the top of the new content.
            _Table.Reposition();
            _scrollView.ResetPosition();

        }
    }

    public void OnClosePressed()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public void OnShowRewardPressed()
    {
        PitAllRewardPopup.Parameter parameter = new PitAllRewardPopup.Parameter();
        parameter.funcType = FuncType.Pit;
        UIManager.inst.OpenPopup("Pit/PitAllRewardPopup", parameter);
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        // These stay hidden until the response arrives, so no stale or zero values show while
        // loading.
        NGUITools.SetActive(_MyRank.gameObject, false);
        NGUITools.SetActive(_MyScore.gameObject, false);
        NGUITools.SetActive(_NoRankHint.gameObject, false);

        MessageHub.inst.GetPortByAction("Abyss:getRankInfo").SendRequest(null, (bool ret, object data) =>
        {
            if (ret)
            {
                Hashtable hashtable = data as Hashtable;
                PitExploreScoreRankPopup popup = this;
                if (hashtable == null)
                    return;
                if (hashtable.ContainsKey("rank"))
                    int.TryParse(hashtable["rank"] as string, out mMyRank);
                if (hashtable.ContainsKey("score"))
                    long.TryParse(hashtable["score"] as string, out mMyScore);
                
                if (hashtable.ContainsKey("list"))
                {
                    mRankDataList = new List<PitScoreRankData>();
                    ArrayList arrayList = hashtable["list"] as ArrayList;
                    // Counter for client-side ranks: the first entry is 1, then 2, and so on in
                    // server order.
                    int rank = 1;
                    foreach (object obj in arrayList)
                    {
                        Hashtable hashtable1 = obj as Hashtable;
                        long lordTitleId = 0;
                        // lord_title is optional; without it, the row uses title id 0.
                        if (hashtable1.ContainsKey("lord_title"))
                        {
                            long.TryParse(hashtable1["lord_title"].ToString(), out lordTitleId);
                        }
                        PitScoreRankData rankData = new PitScoreRankData()
                        {
                            world_id = Utils.TryParseLong(hashtable1, "world_id"),
                            name = hashtable1["name"] as string,
                            acronym = hashtable1["acronym"] as string,
                            score = Utils.TryParseLong(hashtable1, "score"),
                            portrait = Utils.TryParseLong(hashtable1, "portrait"),
                            lordTitleId = lordTitleId,
                            icon = hashtable1["icon"] as string,
                            rank = rank++
                        };
                        mRankDataList.Add(rankData);
                    }
                }
                popup.UpdateUI();
            }
        },true);
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }
}
