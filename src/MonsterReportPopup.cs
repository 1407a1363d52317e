/*
 * Shows the result of an attack on a world monster: a winner or loser header, the monster's name
 * and position, the attacker's troop totals and, on a win, a grid of reward icons. OnShow parses
 * the report into wrc, and Init fills the overview and then either builds the rewards or shows the
 * loss tip. SummarizeRewards clones the reward template into pool once per entry, and Reset on
 * hide destroys those clones and reactivates the template.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// Monster report popup.
/// </summary>
public class MonsterReportPopup : BaseReportPopup
{
	/// <summary>
	/// Report data taken from the parsed WarReport; Init, SummarizeRewards and GotoMonster read it.
	/// </summary>
	private WarReportContent wrc;
	
	/// <summary>
	/// The scroll view.
	/// </summary>
	public UIScrollView sv;
	/// <summary>
	/// The win lbl.
	/// </summary>
	public UILabel winLbl;

	/// <summary>
	/// The loss lbl.
	/// </summary>
	public UILabel lossLbl;
	
	/// <summary>
	/// The monsteroverview.
	/// </summary>
	public MonsterOverview monsteroverview;

	/// <summary>
	/// The result group.
	/// </summary>
	public GameObject resultGroup;
	/// <summary>
	/// The reward group.
	/// </summary>
	public GameObject rewardGroup;

	/// <summary>
	/// The reward.
	/// </summary>
	public Icon reward;

	/// <summary>
	/// Spawned reward icons; Reset destroys them on hide.
	/// </summary>
	private List<GameObject> pool = new List<GameObject>();
	
	/// <summary>
	/// The losstip.
	/// </summary>
	public UILabel losstip;
	/// <summary>
	/// The background.
	/// </summary>
	public UISprite bg;

	/// <summary>
	/// The gap x.
	/// </summary>
	public float gapX = 400;

	/// <summary>
	/// The gap y.
	/// </summary>
	public float gapY = -200;

	/// <summary>
	/// The itemgroup.
	/// </summary>
	public GameObject itemgroup;

	public MonsterReportPopup(){
		
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init() {
		bool winner = wrc.IsWinner ();
		if (winner) {
			BuilderFactory.Instance.HandyBuild (headerTexture, "Texture/GUI_Textures/mail_report_winner", null);
		} else {
			BuilderFactory.Instance.HandyBuild (headerTexture, "Texture/GUI_Textures/mail_report_loser", null);
		}		time.text = Utils.FormatTimeForMail (mailtime);
		long monsterID = 0;
		// The defender's uid is parsed as the monster's id in the world encounter config, which
		// supplies its level, name and image.
		DatabaseTools.UpdateData(wrc.defender.uid, ref monsterID);
		WorldEncounterData info = ConfigManager.inst.DB_WorldEncount.GetData(monsterID);
		string strName = I2.Loc.ScriptLocalization.Get("id_lv") + info.level + " " + info.Name;
		MonsterOverview.Data mod = new MonsterOverview.Data ();
		mod.name = strName;
		mod.icon = info.MonsterImage;
		mod.k = wrc.defender.k;
		mod.x = wrc.defender.x;
		mod.y = wrc.defender.y;
		// These totals come from the attacker's troop details, not from the monster's.
		mod.powerlost = wrc.CalculateAllPowerLost (wrc.attacker_troop_detail);
		mod.totalTroop = wrc.CalculateAllTroop (wrc.attacker_troop_detail);
		mod.wounded = wrc.CalculateAllTroopWound (wrc.attacker_troop_detail);
		mod.survived = wrc.CalculateAllTroopSurvive (wrc.attacker_troop_detail);
		mod.dsht = wrc.attacker.dragon;
		monsteroverview.SeedData (mod);	
		if (winner) {
			rewardGroup.SetActive (true);
			losstip.gameObject.SetActive (false);
			SummarizeRewards();
		} else {
			rewardGroup.SetActive (false);
			losstip.gameObject.SetActive (true);
		}
		// The template is hidden after the clones are spawned; Reset reactivates it, so the next
		// show clones a visible template.
		HideTemplate (true);
	}
	
	/// <summary>
	/// Summarizes the rewards.
	/// </summary>
	private void SummarizeRewards()
	{
        List<IconData> rewards = new List<IconData>();
		// Each dragon_attr value is a string, and it is shown with a "+" prefix only when it is
		// not exactly "0".
		if (null != wrc.dragon_attr) {
            if ("0" != wrc.dragon_attr.lord_exp)
            {
                IconData lord_exp = new IconData("Texture/ItemIcons/player_profile_xp", new string[] { I2.Loc.ScriptLocalization.Get("id_lord_xp"), "+" + wrc.dragon_attr.lord_exp });
                rewards.Add(lord_exp);

            }
            if ("0" != wrc.dragon_attr.dragon_exp)
            {
                IconData dragon_exp = new IconData("Texture/ItemIcons/item_dragon_exp", new string[] { I2.Loc.ScriptLocalization.Get("id_dragon_xp"), "+" + wrc.dragon_attr.dragon_exp });
                rewards.Add(dragon_exp);
            }
            if ("0" != wrc.dragon_attr.dark)
            {
                IconData assult_power = new IconData("Texture/Dragon/icon_dragon_power_dark", new string[] { I2.Loc.ScriptLocalization.Get("id_assault_power"), "+" + wrc.dragon_attr.dark });
                rewards.Add(assult_power);
            }

		}
		// material
		if (null != wrc.attacker.rewards) 
    	{
		// Material rewards map item id strings to counts. Data holds the item's internal id, so a
		// click or press can show that item's tip.
		foreach (KeyValuePair<string,string> kvp in wrc.attacker.rewards) 
		{
			long id =0;
			DatabaseTools.UpdateData(kvp.Key,ref id);
			ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(id);
			
			
			
			string internal_id=itemInfo.ImagePath;
			
			string itemname = I2.Loc.ScriptLocalization.Get(itemInfo.Loc_Name_Id);
			
			IconData icon = new IconData(internal_id, new string[] { itemInfo.LocName, "X" + kvp.Value });
			icon.Data = itemInfo.internalId;
			rewards.Add(icon); 
			
			}
		}
		// kingdom coin
		if(wrc.attacker.kingdom_coin>0)
		{
			IconData coin = new IconData("Texture/Alliance/kingdom_coin", new string[] { I2.Loc.ScriptLocalization.Get("throne_treasury_currency_name"), "X" + wrc.attacker.kingdom_coin.ToString() }); 
			rewards.Add(coin);
		}
		// With no rewards, nothing is spawned and the background keeps its height.
		if (rewards.Count == 0) {
			return;		}
		List<Vector3> positions = new List<Vector3> (rewards.Count);
		
		// Fills positions for rewards.Count icons, starting at the template's local position and
		// spaced by gapX and gapY.
		Utils.ArrangePositionMode1 (this.reward.transform.localPosition, rewards.Count, gapX, gapY, ref positions, 4);
		
		for (int i = 0; i < positions.Count; ++i) 
		{
			GameObject go = PrefabManagerEx.Instance.Spawn (this.reward.gameObject , this.reward.transform.parent);
			pool.Add (go);
			go.transform.localPosition = positions [i];
			Icon icon = go.GetComponent<Icon> ();
			icon.OnIconClickDelegate = OnIconClick;
			icon.OnIconPressDelegate = OnIconPress;
			icon.OnIconRelaseDelegate = OnIconRelease;
			icon.FeedData (rewards[i]);
			// Entries without Data, such as experience, power and kingdom coin, get the default
			// background.
			if(rewards[i].Data==null){
				icon.LoadDefaultBackgroud();
			}
		}
		// The background height becomes the height of everything under itemgroup plus 30.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds (itemgroup.transform);
		bg.height = (int)bounds.size.y + 30;

	}
	private void OnIconClick(Icon icon)
	{
		IconData ic = icon.data as IconData;
		// Only icons that carry an item id open a tip; other icons ignore the click.
		if (ic != null && ic.Data != null) {
			long id = (long)ic.Data;
			Utils.ShowItemTip (id, icon.mBorder);
		}
	}
	
	private void OnIconPress(Icon icon)
	{
		IconData ic = icon.data as IconData;
		if (ic != null && ic.Data != null) {
			long id = (long)ic.Data;
			Utils.DelayShowTip (id, icon.mBorder);
		}
	}
	
	private void OnIconRelease(Icon icon)
	{
		Utils.StopShowItemTip ();
	}
	
	/// <summary>
	/// Refresh this instance.
	/// </summary>
	private void Reset()
	{
		// Returns the scroll view to its start and, if it has a Rigidbody, makes that body
		// kinematic without gravity.
		sv.ResetPosition();
		Rigidbody v = sv.transform.GetComponent<Rigidbody> ();
		if (null != v) {
			v.isKinematic = true;
			v.useGravity = false;
		}
		HideTemplate (false);
		foreach (GameObject a in pool) {
			a.transform.parent = null;
			PrefabManagerEx.Instance.Destroy (a);
		}
		pool.Clear ();
	}
	
	private void HideTemplate(bool hide)
	{
		reward.gameObject.SetActive (!hide);
	}
	public void GotoMonster() {
		int K = 0;
		int X = 0;
		int Y = 0;
		DatabaseTools.UpdateData(wrc.defender.k, ref K);
		DatabaseTools.UpdateData(wrc.defender.x, ref X);
		DatabaseTools.UpdateData(wrc.defender.y, ref Y);
		GoToTargetPlace(K, X, Y);
	}
	
	/// <summary>
	/// Raises the show event.
	/// </summary>
	/// <param name="orgParam">Org parameter.</param>
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		string jsonReport = Utils.Object2Json (this.param.hashtable);
		WarReport report = JsonReader.Deserialize<WarReport>(jsonReport);
		wrc = report.data;
		Init ();
	}
	
	/// <summary>
	/// Raises the hide event.
	/// </summary>
	/// <param name="orgParam">Org parameter.</param>
	/// 
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
		Reset ();
	}
}
