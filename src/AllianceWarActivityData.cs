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
