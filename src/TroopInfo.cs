/// <summary>
/// What a troop row shows of a troop kind: its tier, icon sprite and name key.
/// </summary>
public class TroopInfo
{
	public int m_Level;
	public string m_Icon;
	public string m_Name;
}
