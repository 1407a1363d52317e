/*
 * Fills one leaderboard row. SetData stores the player's values and UpdateUI draws them: the rank
 * icon is loaded by ranking number, the portrait is requested with a custom icon and a lord title
 * applied, and the name is shown with any acronym in parentheses along with the explored floor
 * count.
 */
using UnityEngine;

public class DungeonRankItemRenderer : MonoBehaviour
{
    public UITexture rankTexture;
    public UITexture playerTexture;
    public UILabel playerName;
    public UILabel playerDungeonLevel;
    public UISprite[] rankFrames;
	public UISprite dividingLine;

	private string _name;
	private string _acronym;
	private string _portrait;
	private string _icon;
	private long _level;
	private int _ranking;
	private long _lordTitleId;

	public void SetData(string name, string acronym, string portrait, string icon, long lordTitleId, long level, int ranking)
	{
		_name = name;
		_acronym = acronym;
		_portrait = portrait;
		_icon = icon;
		_level = level;
		_ranking = ranking;
		_lordTitleId = lordTitleId;

		UpdateUI();
    }
    
    void UpdateUI()
	{
        BuilderFactory.Instance.HandyBuild(rankTexture, "Texture/LeaderboardIcons/icon_no" + _ranking, null);

		// An empty portrait falls back to "0", so a default portrait path is always built.
		string _idx = string.IsNullOrEmpty(_portrait) ? "0" : _portrait;
		string _defaultPath = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + _idx;
		CustomIconLoader.Instance.requestCustomIcon(playerTexture, _defaultPath, _icon);
		LordTitlePayload.Instance.ApplyUserAvator(playerTexture, _lordTitleId, 2);

        // E.g. acronym "AB" and name "Kai" show "(AB)Kai"; an empty acronym shows only the name.
        playerName.text = string.Format(string.IsNullOrEmpty(_acronym) ? "{0}{1}" : "({0}){1}", _acronym, _name);

        playerDungeonLevel.text = Utils.XLAT("dragon_knight_floors_explored") + Utils.FormatThousands(_level.ToString());
        // Ranking is used 1-based, so it must lie between 1 and the number of frames; other frames
        // aren't hidden here.
        NGUITools.SetActive(rankFrames[_ranking - 1].gameObject, true);
        // The dividing line is hidden on the last ranked row, e.g. ranking 3 when there are 3
        // frames.
        NGUITools.SetActive(dividingLine.gameObject, (_ranking != this.rankFrames.Length));
    }
}
