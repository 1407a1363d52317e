/*
 * Renders one row of the history leaderboard: the alliance-tagged name, the home kingdom, the
 * floored score and a rank marker. Ranks 1 to 3 get a medal texture and their own highlight frame,
 * while lower ranks get a "NO.n" label and one of two alternating frames. Every frame is hidden
 * first, because the slot may be a reused pooled object that still shows an earlier row's frame.
 */
using UnityEngine;

public class PitExploreRankSlot : MonoBehaviour
{
    [SerializeField] private UILabel _labelRank;
    [SerializeField] private UILabel _labelRankName;
    [SerializeField] private UILabel _labelKingdomFrom;
    [SerializeField] private UILabel _labelRankScore;
    [SerializeField] private UISprite[] _normalFrameArray;
    [SerializeField] private UISprite[] _rankTopThreeArray;
    [SerializeField] private UITexture _rankTopThreeTexture;

    private int _rank;
    private PitExplorePayload.PitRankDataWithTime _pitRankDataWithTime;

    public void SetData(int rank, PitExplorePayload.PitRankDataWithTime pitRankDataWithTime)
    {
        _rank = rank;
        _pitRankDataWithTime = pitRankDataWithTime;

        UpdateUI();
    }

    private void UpdateUI()
    {
        if (_pitRankDataWithTime == null)
        {
            return;
        }
            
        ResetBackgroundFrame();

        // The format string drops the tag when the acronym is null or empty, giving "Name" instead
        // of "[ABC]Name".
        _labelRankName.text = string.Format(string.IsNullOrEmpty(_pitRankDataWithTime.pitRankData.Acronym) ? "{1}" : "[{0}]{1}", _pitRankDataWithTime.pitRankData.Acronym, _pitRankDataWithTime.pitRankData.Name);
        _labelKingdomFrom.text = string.Format("{0} #{1}", Utils.XLAT("id_kingdom"), _pitRankDataWithTime.pitRankData.WorldId);
        _labelRankScore.text = Utils.FormatThousands(_pitRankDataWithTime.pitRankData.Score.ToString());

        // Ranks start at 1, so this branch covers ranks 1 to 3 and picks icon_no1 to icon_no3.
        if (_rank <= 3)
        {
            BuilderFactory.Instance.HandyBuild(_rankTopThreeTexture, "Texture/LeaderboardIcons/icon_no" + _rank);
            NGUITools.SetActive(_labelRank.gameObject, false);
            NGUITools.SetActive(_rankTopThreeTexture.gameObject, true);

            // The length check guards the index rank - 1, which maps ranks 1 to 3 onto indices 0
            // to 2.
            if (_rank > 0 && _rankTopThreeArray != null && _rankTopThreeArray.Length == 3)
            {
                NGUITools.SetActive(_rankTopThreeArray[_rank-1].gameObject, true);
            }
        }
        else
        {
            _labelRank.text = string.Format("NO.{0}", _rank);
            NGUITools.SetActive(_labelRank.gameObject, true);
            NGUITools.SetActive(_rankTopThreeTexture.gameObject, false);

            if (_normalFrameArray != null && _normalFrameArray.Length == 2)
            {
                // Frames alternate by parity: rank 4 uses frame 0, rank 5 frame 1, rank 6 frame 0.
                NGUITools.SetActive(_normalFrameArray[_rank % 2].gameObject, true);
            }
        }
    }

    private void ResetBackgroundFrame()
    {
        foreach (UISprite sprite in _normalFrameArray)
        {
            NGUITools.SetActive(sprite.gameObject, false);
        }
            
        foreach (UISprite sprite in _rankTopThreeArray)
        {
            NGUITools.SetActive(sprite.gameObject, false);
        }
    }
}
