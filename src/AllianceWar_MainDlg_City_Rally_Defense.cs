/*
 * Shows a rally against a city from the defending side. Setup picks the title by rally subtype. It
 * fills the above list with the targeted player as the joinable side with the defence count, and
 * the below list with the rally owner as the attacker with the rally count. It then builds the
 * target slot and timer. Both lists are filled through one shared param object, so each fill
 * overwrites the fields it shows before calling Setup on its list.
 */
using UnityEngine;

public class AllianceWar_MainDlg_City_Rally_Defense : AllianceWar_MainDlg_Rally_Slot
{
	/// <summary>
	/// Returns the mega rally title for TYPE_RALLY_SUPER and the ordinary rally title for every
	/// other subtype.
	/// </summary>
	protected override string GetTitle(long rallyId)
	{
		DB.RallyData rallyData = DB.DBManager.inst.DB_Rally.Get(rallyId);
		string title = string.Empty;
		if (rallyData.subtype == DB.RallyData.RallySubType.TYPE_RALLY_SUPER)
		{
			title = Utils.XLAT("march_mega_rally_name");
		}
		else
		{
			title = Utils.XLAT("war_rally_uppercase_rally");
		}
		return title;
	}

	public override void Setup(long rallyId)
	{
		// A destroyed slot returns before touching any panel widget.
		if (IsDestroy)
		{
			return;
		}
		if (panel.title != null)
		{
			panel.title.text = GetTitle(rallyId);
		}
		DB.RallyData rallyData = DB.DBManager.inst.DB_Rally.Get(rallyId);
		AllianceWarManager.WarData warData = PlayerData.inst.allianceWarManager.GetData(rallyId);
		// Both the rally record and the war manager's entry must exist; if either is missing,
		// nothing on the slot is updated.
		if (rallyData != null && warData != null)
		{
			data.rallyId = rallyId;
			// Defender count comes from warData.defenseCount and attacker count from
			// warData.rallyCount, so swapping these calls would mislabel the sides.
			SetupAboveList(rallyData, rallyData.targetUid, rallyData.targetAllianceId, warData.defenseCount);
			SetupBelowList(rallyData, rallyData.ownerUid, rallyData.ownerAllianceId, warData.rallyCount);
			SetupTargetSlot(rallyData);
			RefreshTime();
		}
	}

	protected override void SetupAboveList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		DB.UserData userData = DB.DBManager.inst.DB_User.Get(uid);
		DB.AllianceData allianceData = DB.DBManager.inst.DB_Alliance.Get(allianceId);
		// Portrait is cleared first so an unknown user shows no leftover portrait. Name, custom
		// icon and lord title are not cleared and keep earlier values when userData is null.
		AllianceWar_MainDlg_RallyList.param.ownerPortrait = 0;
		if (userData != null)
		{
			if (allianceData != null)
			{
				// With an alliance the label is prefixed with its acronym in brackets, for example
				// "[ABC]" followed by the user name.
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
		// canJoin true with isAttack false marks the above list as the joinable defending side.
		AllianceWar_MainDlg_RallyList.param.canJoin = true;
		AllianceWar_MainDlg_RallyList.param.isAttack = false;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.MEMBER;
		panel.aboveList.Setup(AllianceWar_MainDlg_RallyList.param);
	}

	protected override void SetupBelowList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		DB.UserData userData = DB.DBManager.inst.DB_User.Get(uid);
		DB.AllianceData allianceData = DB.DBManager.inst.DB_Alliance.Get(allianceId);
		AllianceWar_MainDlg_RallyList.param.ownerPortrait = 0;
		if (userData != null)
		{
			if (allianceData != null)
			{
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
		// Mirrors the above list, but the attacker side cannot be joined and is flagged as
		// attacking.
		AllianceWar_MainDlg_RallyList.param.canJoin = false;
		AllianceWar_MainDlg_RallyList.param.isAttack = true;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.MEMBER;
		panel.belowList.Setup(AllianceWar_MainDlg_RallyList.param);
	}
}
