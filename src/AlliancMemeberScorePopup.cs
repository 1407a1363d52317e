/*
 * Popup listing alliance members by event score. OnOpen sets the title and requests the scores
 * from the server. The callback decodes them, sorts them highest first and builds alternating rows
 * with 1-based ranks. isDestory stops a reply that arrives after destruction from touching the
 * grid.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class AlliancMemeberScorePopup : UI.Popup
{

    public UIGrid grid;

    public UILabel title;

    public UIScrollView scrollView;

    public GameObject normtalItem;

    public GameObject backItem;

    /// <summary>
    /// Set after the first build, so later UpdatUI calls do nothing.
    /// </summary>
    private bool inited = false;

    private List<AlliancePlayerScoreData> scores;

    private ActivityBaseData data;

    /// <summary>
    /// Set by Unity's OnDestroy, which lets the server callback return early once the popup is
    /// gone.
    /// </summary>
    private bool isDestory = false;

    public class Parameter : PopupParameter
    {
        public ActivityBaseData data;
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        title.text = ScriptLocalization.Get("event_alliance_member_points_button",true);
        LoadData();
    }

    void OnDestroy()
    {
        isDestory = true;
    }

    public void OnCloaseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    private void LoadData()
    {
        // The request carries no parameters; the reply is handled in LoadStepRankDataCallBack.
        RequestManager.inst.SendRequest("activity:getAllianceMemberScore", null, LoadStepRankDataCallBack);
        
    }

    void LoadStepRankDataCallBack(bool success, object data)
    {
        if (isDestory)
            return;
        // A failed request still leaves an empty list, and UpdatUI then builds an empty grid.
        scores = new List<AlliancePlayerScoreData>();
        if (success)
        {
            ArrayList items = data as ArrayList;
            for (int i = 0; i < items.Count; i++)
            {
                var score = new AlliancePlayerScoreData();
                // Entries that fail to decode are skipped instead of stopping the whole list.
                if (score.Decode(items[i]))
                    scores.Add(score);
            }
            scores.Sort(Compare);
        }
        UpdatUI();
    }

    /// <summary>
    /// Sorts by score from highest to lowest. Equal scores compare as 0, and List.Sort is not
    /// stable, so their relative order is not fixed.
    /// </summary>
    int Compare(AlliancePlayerScoreData a, AlliancePlayerScoreData b)
    {
        if (a.Score > b.Score)
            return -1;
        else if (a.Score == b.Score)
            return 0;
        return 1;
    }

    public void UpdatUI()
    {
        if (inited)
            return;
        if (isDestory)
            return;
        ClearGrid();
        for (int i = 0; i < scores.Count; i++)
        {
            var item = GetItem(i);
            // The rank is the 1-based position after sorting. Example: scores 900, 900 and 500 get
            // ranks 1, 2 and 3.
            scores[i].Rank = i + 1;
            item.SetData(scores[i]);
        }
        grid.Reposition();
        Utils.ExecuteInSecs(0.01f, () =>
        {
            scrollView.ResetPosition();
        });
        inited = true;
    }

    AlliancMemeberScoreItem GetItem(int index)
    {
        GameObject origin = null;
        // The first, third and later odd rows use backItem, and the even rows use normtalItem.
        // Example: index 0 gives (0+1)%2 = 1, so backItem; index 1 gives 0, so normtalItem.
        if ((index + 1) % 2 == 0)
        {
            origin = normtalItem;
        }
        else
        {
            origin = backItem;
        }

        GameObject item = NGUITools.AddChild(grid.gameObject, origin);
        item.SetActive(true);
        AlliancMemeberScoreItem itemComp = item.GetComponent<AlliancMemeberScoreItem>();
        return itemComp;
    }

    private void ClearGrid()
    {
        UIUtils.CleanGrid(grid);
    }
}
