/*
 * Puts a fallen knight NPC on the left side of a march against a city. The icon and name come from
 * the NPC config found by the march owner's uid, then the custom icon and lord title from the user
 * record.
 */
using UnityEngine;

public class AllianceWar_MainDlg_FallenKnight_City_Attack : AllianceWar_MainDlg_March_Slot
{
	protected override void SetLeftItems(DB.MarchData marchData, DB.UserData userData, Coordinate location)
	{
		NPC_Info npcInfo = ConfigManager.inst.DB_NPC.GetDataByUid(marchData.ownerUid);
		// Icon and name are set only when both the NPC config and user record exist; the location
		// text and data.leftLocation are written on every path.
		if (npcInfo != null && userData != null)
		{
			BuilderFactory.Instance.HandyBuild(panel.leftIcon, npcInfo.icon, null, true, false, string.Empty);
			panel.leftName.text = npcInfo.LOC_Name;
			CustomIconLoader.Instance.requestCustomIcon(panel.leftIcon, userData.PortraitIconPath, userData.Icon, false);
			LordTitlePayload.Instance.ApplyUserAvator(panel.leftIcon, userData.LordTitle, 27);
		}
		panel.leftLocation.text = $"X:{location.X}, Y:{location.Y}";
		data.leftLocation = location;
	}
}
