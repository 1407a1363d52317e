/// <summary>
/// Attacker side of a battle report, with its uid and starting and ending troop totals.
/// </summary>
public class KnightData
{
	public string k;
	public string x;
	public string y;
	public long uid;
	public int start_total_troops;
	public int end_total_troops;
}
