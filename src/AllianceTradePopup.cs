/*
 * Shows a resource trade mail from an alliance member. OnShow serializes the "data" entry of the
 * parameter hashtable to JSON and reads it back as an ATData. Init then fills the sender icon with
 * name and position, the mail body and the resource list. The sender's kingdom and coordinates
 * also drive OnLocationCliked, which jumps the map there.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UI;

public class AllianceTradePopup : BaseReportPopup {

	/// <summary>
	/// Folder prefix for the four resource icons, for example iconpath + "food_icon".
	/// </summary>
	public const string iconpath = "Texture/BuildingConstruction/";

	AllianceTradePopup.ATData atd;

	public Icon ai;
	public UILabel content;
	public RewardItemComponent ric;

	public class ATData
	{
		public int k;
		public int x;
		public int y;
		public int portrait;
		public string icon;
		public int lord_title;
		public string name;
		/// <summary>
		/// Resource name to amount; only the keys food, wood, ore and silver are read.
		/// </summary>
		public Dictionary<string, long> resource;
	}

	void Init()
	{
		// The second icon line holds the position; x=12 and y=34 give " X:12 Y:34", and the
		// kingdom is not shown.
		string coord = " X:"+atd.x.ToString() + " Y:" + atd.y.ToString();
		ai.FeedData (new IconData (DB.UserData.GetPortraitIconPath (atd.portrait),
		                                       atd.icon,
		                                       atd.lord_title,
		                                       new string[2]{ atd.name,
			coord}));

		content.text = param.mail.GetBodyString ();
		
		AnalyzeRewards ();
	}

	void AnalyzeRewards()
	{
		List<IconData> datas = new List<IconData> ();
		// Without a resource map the reward component is fed an empty list. With a map, all four
		// resources appear in a fixed order. A missing key leaves val at 0 through TryGetValue, so
		// that resource shows as +0.
		if (atd.resource != null) {
			IconData data = null;
			long val = 0;
			string count = "0";
			atd.resource.TryGetValue("food", out val);
			count = Utils.FormatShortThousandsLong (val);
			data = new IconData (AllianceTradePopup.iconpath + "food_icon",
			                     new string[2]{ ScriptLocalization.Get ("id_food", true),
				"+" + count});
			datas.Add (data);
			
			atd.resource.TryGetValue("wood", out val);
			count = Utils.FormatShortThousandsLong (val);
			data = new IconData (AllianceTradePopup.iconpath + "wood_icon",
			                     new string[2]{ ScriptLocalization.Get ("id_wood", true),
				"+" + count});
			datas.Add (data);
			
			atd.resource.TryGetValue("ore", out val);
			count = Utils.FormatShortThousandsLong (val);
			data = new IconData (AllianceTradePopup.iconpath + "ore_icon",
			                     new string[2]{ ScriptLocalization.Get ("id_ore", true),
				"+" + count});
			datas.Add (data);
			
			atd.resource.TryGetValue("silver", out val);
			count = Utils.FormatShortThousandsLong (val);
			data = new IconData (AllianceTradePopup.iconpath + "silver_icon",
			                     new string[2]{ ScriptLocalization.Get ("id_silver", true),
				"+" + count});
			datas.Add (data);
		}
		
		IconListComponentData iconListCData = new IconListComponentData (datas);
		ric.FeedData (iconListCData);
	}

	public void OnLocationCliked()
	{
		// Uses the sender's kingdom and coordinates from ATData.
		GoToTargetPlace (atd.k, atd.x, atd.y);
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);

		var jsonstring = Utils.Object2Json (param.hashtable ["data"]);
		atd = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<AllianceTradePopup.ATData> (jsonstring);
		
		Init ();
	}
	
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
	}
}
