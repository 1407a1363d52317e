using UnityEngine;

/// <summary>
/// One unit row of a war report's troop breakdown: the unit's icon and name, how many marched and
/// how many were lost, wounded, survived and killed.
/// </summary>
public class SoldierInfo : MonoBehaviour
{
	public class Data
	{
		public string name;
		public string icon;
		public long count;
		public long dead;
		public long wounded;
		public long survived;
		public long kill;
	}

	public UITexture icon;
	public UILabel soldierName;
	public UILabel count;
	public UILabel dead;
	public UILabel wounded;
	public UILabel survived;
	public UILabel kill;

	public void SeedData(Data d)
	{
		BuilderFactory.Instance.HandyBuild(icon, d.icon, null);
		soldierName.text = d.name;
		count.text = d.count.ToString();
		dead.text = d.dead.ToString();
		wounded.text = d.wounded.ToString();
		survived.text = d.survived.ToString();
		kill.text = d.kill.ToString();
	}
}
