/*
 * Shows a fallen knight march staying at a fortress. The member list gets the knight's name, icon
 * index and para_1 as its member count, and the target slot shows the fortress found at the
 * march's target coordinate.
 */
using UnityEngine;

public class AllianceWar_MainDlg_FallenKnight_Fortress_Attack : AllianceWar_MainDlg_Stay_Slot
{
	public override void Setup(long id, SlotParameter param)
	{
		StaySlotParameter stayParam = param as StaySlotParameter;
		// Only a StaySlotParameter is accepted; any other parameter leaves the slot untouched.
		if (stayParam != null)
		{
			data.marchId = id;
			DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(id);
			AllianceWarManager.KnightWarData knightData = PlayerData.inst.allianceWarManager.GetKnightWarData(id);
			// Without knight data, the name, portrait and count keep whatever the shared param
			// held before.
			if (knightData != null)
			{
				AllianceWar_MainDlg_RallyList.param.ownerName = knightData.knightInfo.LOC_Name;
				AllianceWar_MainDlg_RallyList.param.ownerPortrait = knightData.knightInfo.iconIndex;
				AllianceWar_MainDlg_RallyList.param.memberCount = knightData.knightInfo.para_1;
			}
			AllianceWar_MainDlg_RallyList.param.canJoin = false;
			AllianceWar_MainDlg_RallyList.param.isAttack = true;
			AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.FALLEN_KNIGHT;
			panel.memberList.Setup(AllianceWar_MainDlg_RallyList.param);
			DB.AllianceFortressData fortressData = DB.DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(marchData.targetLocation);
			if (fortressData != null && panel.targetSlot != null)
			{
				panel.targetSlot.SetFortress(fortressData.fortressId);
			}
			// Calls OnSecond with the current server timestamp so the time display is filled
			// immediately rather than on the next tick.
			OnSecond(NetServerTime.inst.ServerTimestamp);
		}
	}

	public void OnDetailClick()
	{
		
	}
}
