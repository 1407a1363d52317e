/*
 * Shows a fallen knight army marching on an alliance target as a rally-style slot, keyed by march
 * id instead of rally id. Setup finds the entry with the same march id in the war manager's
 * knightMarches. It fills the above list with the targeted player and the below list with the
 * knight, and points the target slot at a fortress or city. RefreshTime drives the progress bar
 * from the march times and asks for a data reload once the march is no longer an expedition.
 */
using UnityEngine;

public class AllianceWar_MainDlg_FallenKnight_Rally_Attack : AllianceWar_MainDlg_Rally_Slot
{
	public override void Setup(long marchId)
	{
		// A destroyed slot returns before any lookup or widget change.
		if (IsDestroy)
		{
			return;
		}
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(marchId);
		if (marchData != null)
		{
			data.marchId = marchId;
			// Linear scan over knightMarches; both lists are filled for each entry whose marchId
			// equals the requested one.
			for (int i = 0; i < PlayerData.inst.allianceWarManager.knightMarches.Count; i++)
			{
				AllianceWarManager.KnightWarData knightData = PlayerData.inst.allianceWarManager.knightMarches[i];
				if (PlayerData.inst.allianceWarManager.knightMarches[i].marchId == marchId)
				{
					// The targeted player's side uses the knight entry's defenseCount as its
					// member count.
					SetupAboveListByMarchData(marchData, marchData.targetUid, marchData.targetAllianceId, knightData.defenseCount);
					SetupBelowListByMarchData(knightData);
				}
				if (panel.targetSlot != null && knightData.marchId == marchId)
				{
					panel.targetSlot.layerIndex = LayerMask.NameToLayer("SmallViewport");
					// Knights whose para_2 is "event_fallen_knight_army" target a fortress looked
					// up by the march's target coordinate; every other knight targets a city by
					// targetCityId.
					if (knightData.knightInfo.para_2 == "event_fallen_knight_army")
					{
						DB.AllianceFortressData fortressData = DB.DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(marchData.targetLocation);
						if (fortressData != null)
						{
							panel.targetSlot.SetFortress(fortressData.fortressId);
						}
					}
					else
					{
						panel.targetSlot.SetCity(marchData.targetCityId, 0f);
					}
				}
			}
			RefreshTime();
		}
	}

	private void SetupAboveListByMarchData(DB.MarchData marchData, long uid, long allianceId, long memberCount)
	{
		DB.UserData userData = null;
		DB.AllianceData allianceData = null;
		try
		{
			userData = DB.DBManager.inst.DB_User.Get(uid);
			allianceData = DB.DBManager.inst.DB_Alliance.Get(allianceId);
			// Portrait is cleared first so an unknown user shows none; other owner fields keep
			// earlier values when userData is null.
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
			AllianceWar_MainDlg_RallyList.param.memberCount = memberCount;
			// Here the player side is both joinable and flagged as attacking, while the knight
			// list below is flagged as not attacking.
			AllianceWar_MainDlg_RallyList.param.canJoin = true;
			AllianceWar_MainDlg_RallyList.param.isAttack = true;
			AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.MEMBER;
			panel.aboveList.Setup(AllianceWar_MainDlg_RallyList.param);
		}
		catch
		{

		}
	}

	private void SetupBelowListByMarchData(AllianceWarManager.KnightWarData knightData)
	{
		if (knightData != null)
		{
			AllianceWar_MainDlg_RallyList.param.ownerName = knightData.knightInfo.LOC_Name;
			AllianceWar_MainDlg_RallyList.param.ownerPortrait = knightData.knightInfo.iconIndex;
		}
		AllianceWar_MainDlg_RallyList.param.memberCount = knightData.defenseCount;
		// The knight list is not joinable and uses the FALLEN_KNIGHT list type.
		AllianceWar_MainDlg_RallyList.param.canJoin = false;
		AllianceWar_MainDlg_RallyList.param.isAttack = false;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.FALLEN_KNIGHT;
		panel.belowList.Setup(AllianceWar_MainDlg_RallyList.param);
	}

	public override void OnDetailClick()
	{
		// The detail dialog opens only while the march record still exists, passing its march id
		// as data_id.
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(data.marchId);
		if (marchData != null)
		{
			UI.UIManager.inst.OpenDlg("Alliance/AllianceRallyDetialDlg", (new AllianceRallyDetailPopUp.Parameter {data_id = marchData.marchId}), true, true, true);
		}
	}

	protected override void RefreshTime()
	{
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(data.marchId);
		if (marchData != null && marchData.IsExpedition)
		{
			panel.rallyProgress.gameObject.SetActive(true);
			// The label joins the marching text with the time left, computed as endTime minus the
			// current server time.
			panel.rallyProgressText.text = string.Format("{0} {1}", Utils.XLAT("war_rally_marching"), Utils.FormatTime(marchData.endTime - NetServerTime.inst.ServerTimestamp, false, false, true));
			// Progress is elapsed time multiplied by oneOverTimeDuration; a march started 30 s ago
			// on a 120 s duration gives 30 × (1/120) = 0.25.
			panel.rallyProgress.value = (NetServerTime.inst.ServerTimestamp - marchData.startTime) * marchData.timeDuration.oneOverTimeDuration;
		}
		else
		{
			// When the march is gone or is not an expedition, the bar is hidden and LoadDatas asks
			// the war manager to rebuild its data.
			panel.rallyProgress.gameObject.SetActive(false);
			PlayerData.inst.allianceWarManager.LoadDatas();
		}
	}
}
