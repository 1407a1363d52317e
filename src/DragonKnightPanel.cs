/*
 * Fills one knight card. It picks a large dungeon image or a small portrait by gender and shows
 * the localized name. Level, score and title are filled only when those widgets are wired. A null
 * knight leaves the card unchanged.
 */
using UnityEngine;

public class DragonKnightPanel : MonoBehaviour
{
	public UITexture m_DKPortrait;

	public UILabel m_DKName;

	public UILabel m_DKLevel;

	public UILabel m_Score;

	public UITexture m_Title;

	public void SetData(DB.DragonKnightData dkData, bool bigPortrait, long score = 1000)
	{
		if (dkData == null)
		{
			return;
		}
		if (bigPortrait)
		{
			string imageName = (dkData.Gender == DragonKnightGender.Female) ? "dragon_knight_image_1" : "dragon_knight_image_0";
			BuilderFactory.Instance.HandyBuild(m_DKPortrait, "Texture/DragonKnight/DungeonTexture/" + imageName, null, false, true, string.Empty);
		}
		else
		{
			string portraitName = (dkData.Gender == DragonKnightGender.Female) ? "dk_portrait_female" : "dk_portrait_male";
			BuilderFactory.Instance.HandyBuild(m_DKPortrait, "Texture/DragonKnight/Portrait/" + portraitName, null, false, true, string.Empty);
		}
		m_DKName.text = Utils.XLAT(dkData.Name);
		if (m_DKLevel != null)
		{
			m_DKLevel.text = Utils.XLAT("id_level") + " " + dkData.Level;
		}
		if (m_Score != null)
		{
			// No separator is added between the localized label and the number.
			m_Score.text = Utils.XLAT("id_score") + score;
		}
		if (m_Title != null)
		{
			// The title image is looked up from the score, so the default of 1000 also yields a
			// title.
			string titleImage = ConfigManager.inst.DB_DKArenaTitleReward.GetTitleImage(score);
			BuilderFactory.Instance.HandyBuild(m_Title, titleImage);
		}
	}
}
