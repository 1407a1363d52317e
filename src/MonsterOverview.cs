/*
 * Displays one side of a monster battle from a Data object: a name, an icon image, the K/X/Y
 * position and the counts of power lost, total, wounded and surviving troops.
 */
using UnityEngine;
using System.Collections;


public class MonsterOverview: MonoBehaviour {
    public class Data {
		public string name;
		public string icon;
		public string k;
		public string x;
		public string y;
		public long powerlost;
		public long totalTroop;
		public long wounded;
		public long survived;
		public Hashtable dsht;
	}
	public UILabel playername;
	public UITexture icon;
	public UILabel position;
	public UILabel powerlost;
	public UILabel totalTroop;
	public UILabel wounded;
	public UILabel survived;
	public DragonSkillForWarReportComponent dsc;
	
	public void SeedData (Data d) {
		this.playername.text = d.name;
		BuilderFactory.Instance.HandyBuild (this.icon, d.icon, null);
		
		this.position.text = "K: " + d.k + " X: " + d.x + " Y: " + d.y;
		// Zero is shown as "0"; any other value gets a leading minus sign, so 150 displays as
		// "-150".
		this.powerlost.text = d.powerlost == 0 ? d.powerlost.ToString() : "-" + d.powerlost.ToString ();
		this.totalTroop.text = d.totalTroop.ToString ();
		this.wounded.text = d.wounded.ToString ();
		this.survived.text = d.survived.ToString ();
	}
		
}
