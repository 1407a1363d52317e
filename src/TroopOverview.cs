using UnityEngine;

/// <summary>
/// One side's troop totals in a war report: kills (and of them the dragon skill's area kills),
/// dead, wounded and survived.
/// </summary>
public class TroopOverview : MonoBehaviour
{
	public class Data
	{
		public long kill;
		public long dragonAoeKill;
		public long dead;
		public long wounded;
		public long survived;
	}

	public UILabel kill;
	public UILabel dragonAoeKill;
	public UILabel dead;
	public UILabel wounded;
	public UILabel survived;

	public void SeedData(Data d)
	{
		kill.text = d.kill.ToString();
		dragonAoeKill.text = d.dragonAoeKill.ToString();
		dead.text = d.dead.ToString();
		wounded.text = d.wounded.ToString();
		survived.text = d.survived.ToString();
	}
}
