/*
 * Renders one row of the alliance boss damage ranking: rank, player name, score and date. SetData
 * stores the values and redraws at once. Ranks 1 to 3 show a medal texture in place of the rank
 * number label.
 */
using DB;
using System;
using UnityEngine;

public class AllianceBossRankingItemRenderer : MonoBehaviour
{
    [Serializable]
    public class ItemInfo
    {
        public UILabel rankNumberLabel;
        public UILabel displayedNameLabel;
        public UILabel rankScoreLabel;
    }

    public UILabel rankedTimeLabel;
    public UITexture rankTexture;
    public ItemInfo subItemInfo;

    private int rank;
    private int rankedTime;
    private long uid;
    private long score;

    public void SetData(int rank, long uid, long score, int rankedTime)
    {
        this.rank = rank;
        this.uid = uid;
        this.score = score;
        this.rankedTime = rankedTime;

        UpdateUI();
    }

    private void UpdateUI()
    {
        // A positive time is shown as a date with "/" separators; zero or less leaves the label
        // empty.
        rankedTimeLabel.text = rankedTime > 0 ? Utils.FormatTimeYYYYMMDD(rankedTime, "/") : string.Empty;

        subItemInfo.displayedNameLabel.text = string.Empty;
        // The name comes from the local user table; a missing user or empty name is shown as "~".
        var config = DBManager.inst.DB_User.Get(uid);
        string userName = config != null ? config.userName : string.Empty;
        if (string.IsNullOrEmpty(userName))
        {
            subItemInfo.displayedNameLabel.text = "~";
        }
        else
        {
            subItemInfo.displayedNameLabel.text = userName;
        }

        subItemInfo.rankScoreLabel.text = Utils.FormatThousands(this.score.ToString());        

        if (!string.IsNullOrEmpty(subItemInfo.displayedNameLabel.text))
        {
            subItemInfo.rankNumberLabel.text = "NO." + rank;
            subItemInfo.rankNumberLabel.transform.parent.gameObject.SetActive(true);
            // Ranks 1 to 3 hide the number and load a medal icon by rank, e.g. rank 2 loads
            // "Texture/LeaderboardIcons/icon_no2".
            if (rank <= 3)
            {
                NGUITools.SetActive(subItemInfo.rankNumberLabel.gameObject, false);
                NGUITools.SetActive(rankTexture.gameObject, true);
                BuilderFactory.Instance.HandyBuild(rankTexture, "Texture/LeaderboardIcons/icon_no" + rank, null);
            }
            else
            {
                NGUITools.SetActive(subItemInfo.rankNumberLabel.gameObject, true);
                NGUITools.SetActive(rankTexture.gameObject, false);
            }
        }
    }
}
