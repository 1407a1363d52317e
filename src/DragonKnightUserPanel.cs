/*
 * Shows a player's portrait with the lord title frame applied, and their name; a null user leaves
 * the panel unchanged.
 */
using UnityEngine;

public class DragonKnightUserPanel : MonoBehaviour
{
	public UITexture m_UserPortrait;

	public UILabel m_UserName;

	public void SetData(DB.UserData userData)
	{
		if (userData != null)
		{
			CustomIconLoader.Instance.requestCustomIcon(m_UserPortrait, userData.PortraitIconPath, userData.Icon);
			LordTitlePayload.Instance.ApplyUserAvator(m_UserPortrait, userData.LordTitle, 2);
			m_UserName.text = userData.userName_Alliance_Name;
		}
	}
}
