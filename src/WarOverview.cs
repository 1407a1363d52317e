using System.Collections;
using UnityEngine;

/// <summary>
/// One side of a war report: the lord's portrait, name and city, the power and troops lost, and
/// the dragon's skills.
/// </summary>
public class WarOverview : MonoBehaviour
{
	public class Data
	{
		public string name;
		public string icon;
		public string setIcon;
		public int lordTitleId;
		public string k;
		public string x;
		public string y;
		public long powerlost;
		public long trooplost;
		public Hashtable dsht;
	}

	public Icon player;
	public UILabel position;
	public UILabel powerlost;
	public UILabel trooplost;
	public DragonSkillForWarReportComponent dsc;

	public void SeedData(Data d)
	{
		player.SetData(d.icon, d.setIcon, d.lordTitleId, new string[] { d.name });
		// Example: "K: 1 X: 20 Y: 30".
		position.text = "K: " + d.k + " X: " + d.x + " Y: " + d.y;
		// A nonzero loss gets a leading minus sign, as in MonsterOverview.
		powerlost.text = d.powerlost == 0 ? d.powerlost.ToString() : "-" + d.powerlost.ToString();
		trooplost.text = d.trooplost.ToString();
	}
}
