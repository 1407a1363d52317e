using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The alliance war round the player's alliance is grouped into: when its fight starts and ends,
/// in server seconds (0 while not grouped).
/// </summary>
public class AllianceWarActivityData
{
	/// <summary>
	/// The phases of one round, in the order they follow each other on the server clock.
	/// </summary>
	public enum AllianceWarState
	{
		NotOpen,
		Registering,
		RegisterFail,
		Matching,
		Preparing,
		Opened,
		Completed
	}

	public long RegisterStartTime;
	public long RegisterEndTime;
	public bool IsRegistered;
	public long FightStartTime;
	public long FightEndTime;
	public long CloseTime;
	/// <summary>
	/// The alliance's place in the kingdom's alliance ranking; 0 when unranked.
	/// </summary>
	public long AllianceRank;
	/// <summary>
	/// When the alliance may sign up again after cancelling; 0 for no wait.
	/// </summary>
	public long RegisterCDTime;
	/// <summary>
	/// The alliances of the group the alliance fights in this round, and of the round before;
	/// null until the server sent them.
	/// </summary>
	public List<AllianceGroupData> GroupDataList;
	public List<AllianceGroupData> HistoryGroupDataList;

	/// <summary>
	/// Reads the round from the activity info the server sends; keys that are absent keep their
	/// value.
	/// </summary>
	public void Decode(Hashtable data)
	{
		if (data == null)
		{
			return;
		}
		DatabaseTools.UpdateData(data, "register_start_time", ref RegisterStartTime);
		DatabaseTools.UpdateData(data, "register_end_time", ref RegisterEndTime);
		DatabaseTools.UpdateData(data, "is_registered", ref IsRegistered);
		DatabaseTools.UpdateData(data, "register_cd_time", ref RegisterCDTime);
		DatabaseTools.UpdateData(data, "alliance_rank", ref AllianceRank);
		DatabaseTools.UpdateData(data, "fight_start_time", ref FightStartTime);
		DatabaseTools.UpdateData(data, "fight_end_time", ref FightEndTime);
		DatabaseTools.UpdateData(data, "close_time", ref CloseTime);
		if (data["group"] is ArrayList)
		{
			GroupDataList = DecodeGroup(data["group"] as ArrayList);
		}
		if (data["history_group"] is ArrayList)
		{
			HistoryGroupDataList = DecodeGroup(data["history_group"] as ArrayList);
		}
	}

	/// <summary>
	/// No round is scheduled: the server sent no sign-up start or no close time.
	/// </summary>
	public bool IsEmpty()
	{
		return RegisterStartTime <= 0 || CloseTime <= 0;
	}

	private static List<AllianceGroupData> DecodeGroup(ArrayList rows)
	{
		List<AllianceGroupData> list = new List<AllianceGroupData>();
		for (int i = 0; i < rows.Count; i++)
		{
			AllianceGroupData group = new AllianceGroupData();
			group.Decode(rows[i] as Hashtable);
			list.Add(group);
		}
		return list;
	}

	/// <summary>
	/// The phase the round is in now. An alliance that did not sign up stays in RegisterFail until
	/// the round closes; a signed-up one waits in Matching until it is grouped (FightStartTime set).
	/// </summary>
	public AllianceWarState GetAllianceWarState()
	{
		long now = NetServerTime.inst.ServerTimestamp;
		if (now < RegisterStartTime)
		{
			return AllianceWarState.NotOpen;
		}
		if (now < RegisterEndTime)
		{
			return AllianceWarState.Registering;
		}
		if (!IsRegistered)
		{
			return AllianceWarState.RegisterFail;
		}
		if (FightStartTime == 0)
		{
			return AllianceWarState.Matching;
		}
		if (now < FightStartTime)
		{
			return AllianceWarState.Preparing;
		}
		if (now < FightEndTime)
		{
			return AllianceWarState.Opened;
		}
		return AllianceWarState.Completed;
	}
}
