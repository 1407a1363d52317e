/*
 * One rally row of the alliance war list: the rallying side above, the side it attacks below, the
 * target's model and a bar with the time of the rally. Setup fills both lists from the rally
 * record and the war manager's troop counts; the subclasses change the sides for defences,
 * buildings, bosses and fallen knights. The bar ticks once a second while the slot is alive.
 */
using System;
using UnityEngine;

public class AllianceWar_MainDlg_Rally_Slot : MonoBehaviour
{
	[Serializable]
	public class Panel
	{
		public UILabel title;
		public AllianceWar_MainDlg_RallyList aboveList;
		public AllianceWar_MainDlg_RallyList belowList;
		public AllianceWar_TargetSlot targetSlot;
		public UIProgressBar rallyProgress;
		public UILabel rallyProgressText;
	}

	public class Data
	{
		public long rallyId;
		public long marchId;
	}

	public Panel panel;
	protected Data data = new Data();

	/// <summary>
	/// Set once the slot's object is destroyed; a late Setup then does nothing.
	/// </summary>
	protected bool IsDestroy;

	private void OnEnable()
	{
		Oscillator.Instance.secondEvent += OnSecond;
	}

	private void OnDisable()
	{
		Oscillator.Instance.secondEvent -= OnSecond;
	}

	private void OnDestroy()
	{
		IsDestroy = true;
	}

	private void OnSecond(int time)
	{
		RefreshTime();
	}

	protected virtual string GetTitle(long rallyId)
	{
		DB.RallyData rallyData = DB.DBManager.inst.DB_Rally.Get(rallyId);
		if (rallyData != null && rallyData.IsSuperRally())
		{
			return Utils.XLAT("march_mega_rally_name");
		}
		return Utils.XLAT("war_rally_uppercase_rally");
	}

	/// <summary>
	/// The rally owner's side goes above and the target below. Nothing changes while the rally or
	/// its entry in the war manager is missing.
	/// </summary>
	public virtual void Setup(long rallyId)
	{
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
		if (rallyData != null && warData != null)
		{
			data.rallyId = rallyId;
			SetupAboveList(rallyData, rallyData.ownerUid, rallyData.ownerAllianceId, warData.rallyCount);
			SetupBelowList(rallyData, rallyData.targetUid, rallyData.targetAllianceId, warData.defenseCount);
			SetupTargetSlot(rallyData);
			RefreshTime();
		}
	}

	/// <summary>
	/// The attacking side, which the player may join.
	/// </summary>
	protected virtual void SetupAboveList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		SetUserParam(uid, allianceId);
		AllianceWar_MainDlg_RallyList.param.rallySubType = rallyData.subtype;
		AllianceWar_MainDlg_RallyList.param.memberCount = memberCount;
		AllianceWar_MainDlg_RallyList.param.canJoin = true;
		AllianceWar_MainDlg_RallyList.param.isAttack = true;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.MEMBER;
		panel.aboveList.Setup(AllianceWar_MainDlg_RallyList.param);
	}

	/// <summary>
	/// The defending side.
	/// </summary>
	protected virtual void SetupBelowList(DB.RallyData rallyData, long uid, long allianceId, long memberCount)
	{
		SetUserParam(uid, allianceId);
		AllianceWar_MainDlg_RallyList.param.rallySubType = rallyData.subtype;
		AllianceWar_MainDlg_RallyList.param.memberCount = memberCount;
		AllianceWar_MainDlg_RallyList.param.canJoin = false;
		AllianceWar_MainDlg_RallyList.param.isAttack = false;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.MEMBER;
		panel.belowList.Setup(AllianceWar_MainDlg_RallyList.param);
	}

	protected virtual void SetupTargetSlot(DB.RallyData rallyData)
	{
		if (panel.targetSlot != null)
		{
			panel.targetSlot.Setup(rallyData.rallyId, 20f, true);
		}
	}

	/// <summary>
	/// While the rally gathers, the bar fills up to its departure; after that it is full.
	/// </summary>
	protected virtual void RefreshTime()
	{
		DB.RallyData rallyData = DB.DBManager.inst.DB_Rally.Get(data.rallyId);
		if (rallyData == null || panel.rallyProgress == null)
		{
			return;
		}
		long now = NetServerTime.inst.ServerTimestamp;
		long duration = rallyData.waitEndTime - rallyData.startTime;
		long left = Math.Max(0L, rallyData.waitEndTime - now);
		panel.rallyProgress.value = duration > 0 ? Mathf.Clamp01((float)(now - rallyData.startTime) / duration) : 1f;
		panel.rallyProgressText.text = Utils.FormatTime(left, false, false, true);
	}

	public virtual void OnDetailClick()
	{
		if (DB.DBManager.inst.DB_Rally.Get(data.rallyId) != null)
		{
			UI.UIManager.inst.OpenDlg("Alliance/AllianceRallyDetialDlg", new AllianceRallyDetailPopUp.Parameter { data_id = data.rallyId }, true, true, true);
		}
	}

	/// <summary>
	/// Name (with the alliance acronym), portrait, custom icon and lord title of the user; the
	/// portrait is cleared for an unknown user.
	/// </summary>
	private void SetUserParam(long uid, long allianceId)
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
	}
}
