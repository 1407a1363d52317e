/*
 * Shows the boss defending a rally in the below list. The boss id is looked up first in the GVE
 * boss config. If that fails, the code goes through the live world boss record to its static world
 * boss config. The target slot is then built from the rally id.
 */
using UnityEngine;

public class AllianceWar_MainDlg_Bose_Rally_Attack : AllianceWar_MainDlg_Rally_Slot
{
	protected override void SetupBelowList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		ConfigGveBossData bossData = ConfigManager.inst.DB_GveBoss.GetData(rallyData.bossId);
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.BOSS;
		AllianceWar_MainDlg_RallyList.param.canJoin = false;
		AllianceWar_MainDlg_RallyList.param.memberCount = 1;
		// If neither lookup succeeds, ownerName and bossIcon keep whatever the shared param held
		// from an earlier setup.
		if (bossData != null)
		{
			AllianceWar_MainDlg_RallyList.param.ownerName = string.Format("Lv{0} {1}", bossData.boss_level, I2.Loc.ScriptLocalization.Get(bossData.name, true));
			AllianceWar_MainDlg_RallyList.param.bossIcon = bossData.ImagePath;
		}
		else
		{
			DB.WorldBossData worldBossData = DB.DBManager.inst.DB_WorldBossDB.Get(rallyData.bossId);
			if (worldBossData != null)
			{
				WorldBossStaticInfo staticData = ConfigManager.inst.DB_WorldBoss.GetData(worldBossData.configId);
				if (staticData != null)
				{
					// Uses staticData.LocalName directly, unlike the GVE branch, which passes a
					// name key through ScriptLocalization.
					AllianceWar_MainDlg_RallyList.param.ownerName = string.Format("Lv{0} {1}", staticData.Level, staticData.LocalName);
					AllianceWar_MainDlg_RallyList.param.bossIcon = staticData.ImagePath;
				}
			}
		}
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
