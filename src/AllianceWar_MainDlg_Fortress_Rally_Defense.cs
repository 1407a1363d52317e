/*
 * Shows a rally against a fortress or the altar from the defending side. Setup fills the above
 * list with the defended building and defence count, and the below list with the rally owner and
 * rally count. It then builds the target slot and timer. Both lists use the FORTRESS list type and
 * share one param object, so each fill rewrites the fields it shows before calling Setup.
 */
using UnityEngine;
public class AllianceWar_MainDlg_Fortress_Rally_Defense : AllianceWar_MainDlg_Rally_Slot
{
	public override void Setup(long rallyId)
	{
		// A destroyed slot returns before any lookup.
		if (IsDestroy)
		{
			return;
		}
		DB.RallyData rallyData = DB.DBManager.inst.DB_Rally.Get(rallyId);
		AllianceWarManager.WarData warData = PlayerData.inst.allianceWarManager.GetData(rallyId);
		// Both the rally record and the war manager's entry must exist, or the slot is left as it
		// was.
		if (rallyData != null && warData != null)
		{
			// init data
			data.rallyId = rallyId;

			// call sub routines
			SetupAboveList(rallyData, rallyData.targetUid, rallyData.targetAllianceId, warData.defenseCount);
			SetupBelowList(rallyData, rallyData.ownerUid, rallyData.ownerAllianceId, warData.rallyCount);
			SetupTargetSlot(rallyData);
			RefreshTime();
		}
	}

	protected override void SetupAboveList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		// The base fill runs first; this override then replaces the owner name with the
		// building's. Fields the base call set and this method does not overwrite stay in the
		// param.
		base.SetupAboveList(rallyData, uid, allianceId, memberCount);
		if (rallyData != null)
		{
			DB.AllianceFortressData fortressatar = DB.DBManager.inst.DB_AllianceFortress.Get(rallyData.fortressId);
			// A fortress record at rallyData.fortressId gives the custom or configured name; no
			// record means the altar.
			if (fortressatar != null)
			{
				AllianceBuildingStaticInfo staticInfo = ConfigManager.inst.DB_AllianceBuildings.Get(fortressatar.ConfigId);
				if (fortressatar != null && !string.IsNullOrEmpty(fortressatar.Name))
				{
					AllianceWar_MainDlg_RallyList.param.ownerName = fortressatar.Name;
				}
				else
				{
					AllianceWar_MainDlg_RallyList.param.ownerName = staticInfo.LocalName;
				}
			}
			else  // Fortress = Altar
			{
				AllianceWar_MainDlg_RallyList.param.ownerName = Utils.XLAT("alliance_altar_name");
			}
		}
		AllianceWar_MainDlg_RallyList.param.rallySubType = rallyData.subtype;
		AllianceWar_MainDlg_RallyList.param.memberCount = memberCount;
		// Only the above list is joinable.
		AllianceWar_MainDlg_RallyList.param.canJoin = true;
		AllianceWar_MainDlg_RallyList.param.isAttack = false;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.FORTRESS;
		panel.aboveList.Setup(AllianceWar_MainDlg_RallyList.param);
	}

	protected override void SetupBelowList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		DB.UserData userData = DB.DBManager.inst.DB_User.Get(uid);
		DB.AllianceData allianceData = DB.DBManager.inst.DB_Alliance.Get(allianceId);
		// Portrait is cleared first; name, custom icon and lord title keep earlier values when the
		// owner's user record is missing.
		AllianceWar_MainDlg_RallyList.param.ownerPortrait = 0;
		if (userData != null)
		{
			if (allianceData != null)
			{
				// With an alliance the owner's name gets its bracketed acronym prefix, for example
				// "[ABC]" plus the user name.
				AllianceWar_MainDlg_RallyList.param.ownerName = string.Format("[{0}]{1}", allianceData.allianceAcronym, userData.userName);
			}
			else
			{
				AllianceWar_MainDlg_RallyList.param.ownerName = userData.userName;
			}
			AllianceWar_MainDlg_RallyList.param.ownerPortrait = userData.portrait;
			AllianceWar_MainDlg_RallyList.param.ownerCustomIconUrl = userData.Icon;
			AllianceWar_MainDlg_RallyList.param.ownerLordTitleId = userData.LordTitle;
		}
		AllianceWar_MainDlg_RallyList.param.rallySubType = rallyData.subtype;
		AllianceWar_MainDlg_RallyList.param.memberCount = memberCount;
		// The attacker list cannot be joined; both lists in this slot carry isAttack false and the
		// FORTRESS type.
		AllianceWar_MainDlg_RallyList.param.canJoin = false;
		AllianceWar_MainDlg_RallyList.param.isAttack = false;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.FORTRESS;
		panel.belowList.Setup(AllianceWar_MainDlg_RallyList.param);
	}
	protected override void SetupTargetSlot(DB.RallyData rallyData)
	{

		// The target slot is built only when both the rally record and the target slot widget
		// exist.
		if (rallyData != null && panel.targetSlot != null)
		{
			panel.targetSlot.Setup(rallyData.rallyId, 80, true);
		}
		
	}
}
