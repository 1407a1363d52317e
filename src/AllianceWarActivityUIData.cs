/*
 * Hub entry of the alliance war (Data is the AllianceWarActivityData). Its banner text follows the
 * war's phase with the same texts as the war screen's states, each with the time left in that
 * phase as parameter "0"; phases without a countdown give a negative time. Opening it fetches the
 * war's current info and opens the war screen on it.
 */
using System.Collections;
using UI;

public class AllianceWarActivityUIData : ActivityBaseUIData
{
	public AllianceWarActivityData AllianceWarData
	{
		get { return Data as AllianceWarActivityData; }
	}

	public override ActivityType Type
	{
		get { return ActivityType.AlianceWar; }
	}

	public override long StartTime
	{
		get { return AllianceWarData.RegisterStartTime; }
	}

	public override long EndTime
	{
		get { return AllianceWarData.CloseTime; }
	}

	public override string ImagePath
	{
		get { return "Texture/Events/alliance_warfare_image"; }
	}

	public override string GetName()
	{
		return Utils.XLAT("alliance_warfare_name");
	}

	public string GetLocDescription()
	{
		switch (AllianceWarData.GetAllianceWarState())
		{
			case AllianceWarActivityData.AllianceWarState.NotOpen:
				return "alliance_warfare_unopened_status";
			case AllianceWarActivityData.AllianceWarState.Registering:
				return "alliance_warfare_enrollment_status";
			case AllianceWarActivityData.AllianceWarState.RegisterFail:
				return "alliance_warfare_unregistered_notice";
			case AllianceWarActivityData.AllianceWarState.Matching:
				return "alliance_warfare_matching_status";
			case AllianceWarActivityData.AllianceWarState.Preparing:
				return "alliance_warfare_preparing_status";
			case AllianceWarActivityData.AllianceWarState.Opened:
				return "alliance_warfare_opened_status";
			default:
				return "event_alliance_war_closing_status";
		}
	}

	public override long GetRemainTime()
	{
		long now = NetServerTime.inst.ServerTimestamp;
		switch (AllianceWarData.GetAllianceWarState())
		{
			case AllianceWarActivityData.AllianceWarState.NotOpen:
				return AllianceWarData.RegisterStartTime - now;
			case AllianceWarActivityData.AllianceWarState.Registering:
				return AllianceWarData.RegisterEndTime - now;
			case AllianceWarActivityData.AllianceWarState.Matching:
				return -1;
			case AllianceWarActivityData.AllianceWarState.Preparing:
				return AllianceWarData.FightStartTime - now;
			case AllianceWarActivityData.AllianceWarState.Opened:
				return AllianceWarData.FightEndTime - now;
			default:
				return AllianceWarData.CloseTime - now;
		}
	}

	public override void DisplayActivityDetail()
	{
		MessageHub.inst.GetPortByAction("AC:getActivityInfo").SendRequest(null, (bool ret, object data) =>
		{
			if (ret)
			{
				ActivityManager.Intance.allianceWar.Decode(data as Hashtable);
				AllianceWarMainDlg.Parameter parameter = new AllianceWarMainDlg.Parameter();
				parameter.allianceWarData = ActivityManager.Intance.allianceWar;
				UIManager.inst.OpenDlg("Alliance/AllianceWarDlg", parameter, true, true, true);
			}
		});
	}
}
