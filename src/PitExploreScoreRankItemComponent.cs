/*
 * Renders one row of the live score leaderboard from a PitScoreRankData passed in as component
 * data. The row shows a rank background and marker, the kingdom, the tagged name, the score, and
 * the player's portrait with lord-title decoration. Init does the work; a missing or wrong-type
 * payload leaves the row untouched.
 */
using Test;
using UnityEngine;

public class PitExploreScoreRankItemComponent : ComponentRenderBase
{
    [SerializeField]
    private GameObject _BgGameObject;
    [SerializeField]
    private UITexture _RankTop3;
    [SerializeField]
    private UILabel _Rank;
    [SerializeField]
    private UILabel _Kingdom;
    [SerializeField]
    private UILabel _Name;
    [SerializeField]
    private UILabel _Score;
    [SerializeField]
    private UITexture _PlayerIcon;
    public override void Init()
    {
        base.Init();
        PitExploreScoreRankItemComponentData data1 = data as PitExploreScoreRankItemComponentData;
        if (data1 == null)
            return;
        PitScoreRankData rankData = data1.rankData;
        if (rankData == null)
            return;
        SetRankBg(rankData.rank);
        _Kingdom.text = rankData.world_id.ToString();
        // A non-empty acronym gives "[ABC]Name"; otherwise the bare name is shown.
        if (!string.IsNullOrEmpty(rankData.acronym))
        {
            _Name.text = string.Format("[{0}]{1}", rankData.acronym,
                rankData.name); ;
        }
        else
        {
            _Name.text = rankData.name;
        }
        _Score.text = rankData.score.ToString();

        // The portrait is requested first, and the lord-title decoration is then applied to the
        // same texture.
        CustomIconLoader.Instance.requestCustomIcon(_PlayerIcon, DB.UserData.BuildPortraitPath(rankData.portrait), rankData.icon, false);
        LordTitlePayload.Instance.ApplyUserAvator(_PlayerIcon, rankData.lordTitleId, 1);
    }

    /// <summary>
    /// Exactly one of the four named child backgrounds is shown: firstBg, secondBg or thirdBg for
    /// ranks 1 to 3, and normalBg above that. The medal texture shows for ranks up to 3 and the
    /// numeric label for ranks above 3.
    /// </summary>
    private void SetRankBg(long rank)
    {
        // These children are found by name under _BgGameObject, so the prefab must keep these
        // exact names.
        GameObject FirstBg = _BgGameObject.transform.Find("firstBg").gameObject;
        GameObject SecondBg = _BgGameObject.transform.Find("secondBg").gameObject;
        GameObject ThirdBg = _BgGameObject.transform.Find("thirdBg").gameObject;
        GameObject NormalBg = _BgGameObject.transform.Find("normalBg").gameObject;
        NGUITools.SetActive(FirstBg, rank == 1);
        NGUITools.SetActive(SecondBg, rank == 2);
        NGUITools.SetActive(ThirdBg, rank == 3);
        NGUITools.SetActive(NormalBg, rank > 3);

        NGUITools.SetActive(_RankTop3.gameObject, rank <= 3);
        BuilderFactory.Instance.HandyBuild(_RankTop3, string.Format("Texture/LeaderboardIcons/icon_no{0}", rank));
        NGUITools.SetActive(_Rank.gameObject, rank > 3);
        _Rank.text = rank.ToString();
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

public class PitExploreScoreRankItemComponentData : IComponentData
{
    public PitScoreRankData rankData;
}

[SerializeField]
public class PitScoreRankData
{
    public long world_id;
    public string name;
    public long portrait;
    public string icon;
    public long lordTitleId;
    public string acronym;
    public long score;
    /// <summary>
    /// Set on the client from the entry's position in the server list, starting at 1.
    /// </summary>
    public long rank;
}
