/// <summary>
/// The alliance war round the player's alliance is grouped into: when its fight starts and ends,
/// in server seconds (0 while not grouped).
/// </summary>
public class AllianceWarActivityData
{
	public long FightStartTime;
	public long FightEndTime;
}
