/*
 * Shows a rally attacking a fortress or the altar. The base fill runs first. The below list is
 * then turned into the target building with its custom or configured name, or the altar name when
 * no fortress record matches rallyData.fortressId.
 */
using UnityEngine;

public class AllianceWar_MainDlg_Fortress_Rally_Attack : AllianceWar_MainDlg_Rally_Slot
{
	protected override void SetupBelowList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		// The base call already fills and sets up the below list; this method then overwrites
		// name, count, flags and type and calls Setup on that list again.
		base.SetupBelowList(rallyData, uid, allianceId, memberCount);
		if (rallyData != null)
		{
			DB.AllianceFortressData fortressatar = DB.DBManager.inst.DB_AllianceFortress.Get(rallyData.fortressId);
			if (fortressatar != null)
			{
				DB.AllianceFortressData data = DB.DBManager.inst.DB_AllianceFortress.Get(rallyData.fortressId);
				if (data != null)
				{
					AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(data.ConfigId);
					if (data != null && !string.IsNullOrEmpty(data.Name))
					{
						AllianceWar_MainDlg_RallyList.param.ownerName = data.Name;
					}
					else
					{
						AllianceWar_MainDlg_RallyList.param.ownerName = staticInfo.LocalName;
					}
				}
			}
			else  // Fortress = Altar
			{
				AllianceWar_MainDlg_RallyList.param.ownerName = Utils.XLAT("alliance_altar_name");
			}
		}
		// canJoin and isAttack both false with the FORTRESS type mark the building as the
		// defending side.
		AllianceWar_MainDlg_RallyList.param.memberCount = memberCount;
		AllianceWar_MainDlg_RallyList.param.canJoin = false;
		AllianceWar_MainDlg_RallyList.param.isAttack = false;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.FORTRESS;
		panel.belowList.Setup(AllianceWar_MainDlg_RallyList.param);
	}
	protected override void SetupTargetSlot(DB.RallyData rallyData)
	{
		// The target slot is built only with a rally record and a target slot widget present.
		if (rallyData != null && panel.targetSlot != null)
		{
			panel.targetSlot.Setup(rallyData.rallyId, 80, true);
		}
	}
}
