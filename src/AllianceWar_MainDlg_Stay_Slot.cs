/*
 * One row of the alliance war list for a march that stays at its target (a fortress held by
 * troops): the marching side, the target's model and the time the march has been there or still
 * has to go. The subclasses fill the side; the time ticks once a second while the slot is alive.
 */
using System;
using UnityEngine;

public class AllianceWar_MainDlg_Stay_Slot : MonoBehaviour
{
	[Serializable]
	public class Panel
	{
		public AllianceWar_MainDlg_RallyList memberList;
		public AllianceWar_TargetSlot targetSlot;
		public UILabel timeText;
	}

	public class Data
	{
		public long marchId;
	}

	public Panel panel;
	protected Data data = new Data();

	private void OnEnable()
	{
		Oscillator.Instance.secondEvent += OnSecond;
	}

	private void OnDisable()
	{
		Oscillator.Instance.secondEvent -= OnSecond;
	}

	/// <summary>
	/// The march owner's side and the model of the fortress at the march's target.
	/// </summary>
	public virtual void Setup(long id, SlotParameter param)
	{
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(id);
		if (marchData == null)
		{
			return;
		}
		data.marchId = id;
		DB.UserData userData = DB.DBManager.inst.DB_User.Get(marchData.ownerUid);
		AllianceWar_MainDlg_RallyList.param.ownerPortrait = 0;
		if (userData != null)
		{
			AllianceWar_MainDlg_RallyList.param.ownerName = userData.userName;
			AllianceWar_MainDlg_RallyList.param.ownerPortrait = userData.portrait;
			AllianceWar_MainDlg_RallyList.param.ownerCustomIconUrl = userData.Icon;
			AllianceWar_MainDlg_RallyList.param.ownerLordTitleId = userData.LordTitle;
		}
		AllianceWar_MainDlg_RallyList.param.memberCount = 1;
		AllianceWar_MainDlg_RallyList.param.canJoin = false;
		AllianceWar_MainDlg_RallyList.param.isAttack = true;
		AllianceWar_MainDlg_RallyList.param.rallyType = AllianceWar_MainDlg_RallyList.Params.RallyListType.MEMBER;
		panel.memberList.Setup(AllianceWar_MainDlg_RallyList.param);
		DB.AllianceFortressData fortressData = DB.DBManager.inst.DB_AllianceFortress.GetDataByCoordinate(marchData.targetLocation);
		if (fortressData != null && panel.targetSlot != null)
		{
			panel.targetSlot.SetFortress(fortressData.fortressId);
		}
		OnSecond(NetServerTime.inst.ServerTimestamp);
	}

	/// <summary>
	/// The time until the march's end time, or since it when that has passed.
	/// </summary>
	protected virtual void OnSecond(int time)
	{
		DB.MarchData marchData = DB.DBManager.inst.DB_March.Get(data.marchId);
		if (marchData == null || panel.timeText == null)
		{
			return;
		}
		panel.timeText.text = Utils.FormatTime(Math.Abs(marchData.endTime - time), false, false, true);
	}
}
