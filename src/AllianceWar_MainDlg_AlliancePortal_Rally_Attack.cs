/*
 * Shows a rally whose defending side is an alliance boss. The below list shows the boss by level,
 * localized name and image instead of a player. The target slot is built from the rally id.
 */
using UnityEngine;

public class AllianceWar_MainDlg_AlliancePortal_Rally_Attack : AllianceWar_MainDlg_Rally_Slot
{
	protected override void SetupBelowList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		AllianceBossInfo bossInfo = ConfigManager.inst.DB_AllianceBoss.Get(rallyData.bossId);
		// Builds the label from the boss level and its localized name, so level 5 gives "Lv5 "
		// followed by the name.
		AllianceWar_MainDlg_RallyList.param.ownerName = string.Format("Lv{0} {1}", bossInfo.bossLevel, I2.Loc.ScriptLocalization.Get(bossInfo.name, true));
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.BOSS;
		AllianceWar_MainDlg_RallyList.param.bossIcon = bossInfo.ImagePath;
		// The boss appears as one defender that cannot be joined.
		AllianceWar_MainDlg_RallyList.param.canJoin = false;
		AllianceWar_MainDlg_RallyList.param.memberCount = 1;
		panel.belowList.Setup(AllianceWar_MainDlg_RallyList.param);
	}
	protected override void SetupTargetSlot(DB.RallyData rallyData)
	{
		if (panel.targetSlot != null)
		{
			panel.targetSlot.Setup(rallyData.rallyId, 80, true);
		}
	}
}
