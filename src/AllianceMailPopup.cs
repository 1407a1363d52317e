/*
 * Shows an alliance war report mail. OnShow turns the popup parameter's hashtable into JSON, reads
 * it back as a WarReport and hands its data to Init. Init decides which side belongs to the player
 * by wrc.IsAttacker and totals each side's losses and kills. It then fills the overview widgets
 * and clones the reward and boost templates into rows, recording every clone in pool.
 * ArrangeLayout then moves the buttons below the boost group, and the templates are hidden. OnHide
 * calls Reset, which shows the templates again and destroys every pooled clone, so each show
 * starts from an empty pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class AllianceMailPopup : BaseReportPopup {
	/// <summary>
	/// Report body from the last OnShow; Init derives mytd and othertd from it, so everything else
	/// depends on OnShow having run.
	/// </summary>
	private WarReportContent wrc;

	public UIScrollView sv;

	public UILabel winLbl;
	public UILabel lossLbl;

	public ItemInfo resreward;

	public ItemInfo lightpower;
	public ItemInfo darkpower;

	public WarOverview mywaroverview;
	public WarOverview otherwaroverview;
	public TroopOverview mytroopoverview;
	public TroopOverview othertroopoverview;

	public GameObject boostdetailGroup;
	public BoostInfo myboostinfo;
	public BoostInfo otherboostinfo;

	public UISprite myboostbg;
	public UISprite otherboostbg;

	public GameObject btnGroup;

	/// <summary>
	/// Set by Init to the player's leader and the opposing leader; GotoMycity and GotoEnemycity
	/// read their coordinates, so those buttons only work after OnShow.
	/// </summary>
	private TroopLeader mytd;
	private TroopLeader othertd;

	/// <summary>
	/// Every clone spawned by Init; Reset destroys these and clears the list so rows from one
	/// report never stay for the next.
	/// </summary>
	private List<GameObject> pool = new List<GameObject> ();

	/// <summary>
	/// Horizontal spacing handed to Utils.ArrangePosition when laying out reward icons.
	/// </summary>
	public float gapX = 100;

	/// <summary>
	/// Filled by SummarizeAllTroopDetail through ref and handed to the detail popup by
	/// OnLoadTroopDetail; the dictionaries are created once per instance, not per show.
	/// </summary>
	Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> allmytroopdetail = 
		new Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> ();
	Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> allothertroopdetail = 
		new Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> ();

	void Init()
	{
		// Chooses the win or loss label and the header texture below.
		bool isAttacker = wrc.IsWinner ();

		List<ItemInfo.Data> resrewards = new List<ItemInfo.Data> ();

		List<TroopDetail> myTroopDetail = null;
		List<TroopDetail> otherTroopDetail = null; 
		// IsAttacker decides which leader and which troop-detail list count as the player's side;
		// every total, overview and boost list below follows this choice.
		if (wrc.IsAttacker ()) {
			mytd = wrc.attacker;
			othertd = wrc.defender;

			myTroopDetail = wrc.attacker_troop_detail;
			otherTroopDetail = wrc.defender_troop_detail;
		} else {
			mytd = wrc.defender;
			othertd = wrc.attacker;

			myTroopDetail = wrc.defender_troop_detail;
			otherTroopDetail = wrc.attacker_troop_detail;
		}

		// A missing acronym gives a null prefix, and concatenating null adds nothing, so acronym A
		// with name N shows as (A)N, and a leader without an acronym shows as just N.
		string myname_prefix = (mytd.acronym != null) ? "(" + mytd.acronym + ")" : null;
		string othername_prefix = (othertd.acronym != null) ? "(" + othertd.acronym + ")" : null;
		string myname = myname_prefix + mytd.name;
		string othername = othername_prefix + othertd.name;
		
		long mypowerlost = wrc.CalculateAllPowerLost (myTroopDetail);
		long otherpowerlost = wrc.CalculateAllPowerLost (otherTroopDetail);
		long mykill = wrc.CalculateAllTroopKill (myTroopDetail);
		long otherkill = wrc.CalculateAllTroopKill (otherTroopDetail);
		long mynotgood = wrc.CalculateAllTroopNotGood (myTroopDetail);
		long othernotgood = wrc.CalculateAllTroopNotGood (otherTroopDetail);
		long mytroopdead = wrc.CalculateAllTroopLost (myTroopDetail);
		long othertroopdead = wrc.CalculateAllTroopLost (otherTroopDetail);
		long mywound = wrc.CalculateAllTroopWound (myTroopDetail);
		long otherwound = wrc.CalculateAllTroopWound (otherTroopDetail);
		long mysurvive = wrc.CalculateAllTroopSurvive (myTroopDetail);
		long othersurvive = wrc.CalculateAllTroopSurvive (otherTroopDetail);

		// Builds the per-side troop breakdown that OnLoadTroopDetail later passes on; the results
		// are written into the member dictionaries by ref.
		wrc.SummarizeAllTroopDetail (myTroopDetail, ref allmytroopdetail);
		wrc.SummarizeAllTroopDetail (otherTroopDetail, ref allothertroopdetail);

		List<BoostInfo.Data> myboosts = new List<BoostInfo.Data> ();
		List<BoostInfo.Data> otherboosts = new List<BoostInfo.Data> ();
		mytd.SummarizeBoostDetail (ref myboosts);
		othertd.SummarizeBoostDetail (ref otherboosts);

		winLbl.gameObject.SetActive (isAttacker);
		lossLbl.gameObject.SetActive (!isAttacker);

		if (isAttacker) {
			BuilderFactory.Instance.HandyBuild (headerTexture, "Texture/GUI_Textures/mail_report_winner", null, true, false, string.Empty);
		} else {
			BuilderFactory.Instance.HandyBuild (headerTexture, "Texture/GUI_Textures/mail_report_loser", null, true, false, string.Empty);
		}
		time.text = Utils.FormatTimeForMail (mailtime);

		List<Vector3> rpoints = new List<Vector3> (resrewards.Count);
		Utils.ArrangePosition (resreward.transform.localPosition, resrewards.Count, gapX, 0, ref rpoints);
		for (int i=0; i<rpoints.Count; i++) 
		{
			var go = PrefabManagerEx.Instance.Spawn(resreward.gameObject, resreward.transform.parent);
			pool.Add(go);
			go.transform.localPosition = rpoints[i];
			var script = go.GetComponent<ItemInfo>();
			script.SeedData(resrewards[i]);
		}

		// Missing dragon attributes show as 0 for both light and dark power. One Data object is
		// filled for light and seeded, then refilled for dark and seeded again.
		var litedata = new ItemInfo.Data ();
		if (wrc.dragon_attr != null) {
			litedata.name = wrc.dragon_attr.light;
		} else {
			litedata.name = "0";
		}
		lightpower.SeedData (litedata);
		if (wrc.dragon_attr != null) {
			litedata.name = wrc.dragon_attr.dark;
		} else {
			litedata.name = "0";
		}
		darkpower.SeedData (litedata);

		// One Data object is filled with the player's side and seeded, then overwritten with the
		// other side and seeded again. Every field is reassigned, so no value from the first side
		// carries over.
		var waroverview = new WarOverview.Data ();
		waroverview.name = myname;
		waroverview.icon = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + mytd.portrait;
		waroverview.setIcon = mytd.icon;
		waroverview.lordTitleId = mytd.lord_title;
		waroverview.k = mytd.k;
		waroverview.x = mytd.x;
		waroverview.y = mytd.y;
		waroverview.powerlost = mypowerlost;
		waroverview.dsht = mytd.dragon;
		waroverview.trooplost = mytroopdead;
		mywaroverview.SeedData (waroverview);

		waroverview.name = othername;
		waroverview.icon = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + othertd.portrait;
		waroverview.setIcon = othertd.icon;
		waroverview.lordTitleId = othertd.lord_title;
		waroverview.k = othertd.k;
		waroverview.x = othertd.x;
		waroverview.y = othertd.y;
		waroverview.powerlost = otherpowerlost;
		waroverview.dsht = othertd.dragon;
		waroverview.trooplost = othertroopdead;
		otherwaroverview.SeedData (waroverview);
		
		var troopoverview = new TroopOverview.Data ();
		troopoverview.kill = mykill;
		troopoverview.dragonAoeKill = mytd.dragon_skill_aoe_killed;
		troopoverview.dead = mytroopdead;
		troopoverview.wounded = mywound;
		troopoverview.survived = mysurvive;
		mytroopoverview.SeedData (troopoverview);

		troopoverview.kill = otherkill;
		troopoverview.dragonAoeKill = othertd.dragon_skill_aoe_killed;
		troopoverview.dead = othertroopdead;
		troopoverview.wounded = otherwound;
		troopoverview.survived = othersurvive;
		othertroopoverview.SeedData (troopoverview);

		// Boost rows stack downward from the template position, one widget height apart, and
		// startY steps by half a height on each side of every row. Example: a template at y=0 with
		// height 40 puts the first row at 0 and the second at -40.
		float height = myboostinfo.GetComponent<UIWidget> ().height;
		float startY = myboostinfo.transform.localPosition.y + height / 2.0f;
		foreach (var b in myboosts) {
			startY -= height / 2.0f;
			GameObject go;
			go = PrefabManagerEx.Instance.Spawn (myboostinfo.gameObject, myboostinfo.transform.parent);
			pool.Add(go);
			Vector3 pos = myboostinfo.transform.localPosition;
			pos.y = startY;
			go.transform.localPosition = pos;
			startY -= height / 2.0f;

			BoostInfo boost;
			boost = go.GetComponent<BoostInfo>();
			boost.SeedData(b);
		}

		// The background spans exactly the stacked rows (count times row height) and is hidden
		// when there are no boosts.
		if (myboosts.Count != 0) {
			myboostbg.gameObject.SetActive(true);
			myboostbg.height = myboosts.Count * (int)height;
		} else {
			myboostbg.gameObject.SetActive(false);
		}

		// Same stacking for the opposing side, reusing the height measured from the player's
		// template.
		startY = otherboostinfo.transform.localPosition.y + height / 2.0f;
		foreach (var b in otherboosts) 
		{
			startY -= height / 2.0f;
			GameObject go;
			go = PrefabManagerEx.Instance.Spawn(otherboostinfo.gameObject, otherboostinfo.transform.parent);
			pool.Add(go);
			Vector3 pos = otherboostinfo.transform.localPosition;
			pos.y = startY;
			go.transform.localPosition = pos;
			startY -= height / 2.0f;
			
			BoostInfo boost;
			boost = go.GetComponent<BoostInfo>();
			boost.SeedData(b);
		}

		if (otherboosts.Count != 0) 
		{
			otherboostbg.gameObject.SetActive(true);
			otherboostbg.height = otherboosts.Count * (int)height;
		} 
		else 
		{
			otherboostbg.gameObject.SetActive(false);
		}
	
		// Runs after all boost rows exist, because it measures the boost group's bounds including
		// the clones.
		ArrangeLayout ();

		// Templates stay visible while they are cloned and are hidden afterwards; Reset shows them
		// again.
		HideTemplate (true);
	}

	/// <summary>
	/// The player's side always goes in the attacker slot and the other side in the defender slot,
	/// whichever side actually attacked.
	/// </summary>
	public void OnLoadTroopDetail() 
	{
		var parameter = new WarReportDetail.Parameter ();
		parameter.pattackertroopdetail = allmytroopdetail;
		parameter.pdefendertroopdetail = allothertroopdetail;

		UIManager.inst.OpenPopup ("Report/WarReportDetail", parameter);
	}

	/// <summary>
	/// Places the button group directly under the boost group. Its y becomes the group's y minus
	/// the height of the group's widget bounds, and then the scroll view updates its position.
	/// </summary>
	private void ArrangeLayout()
	{
		float boostY = boostdetailGroup.transform.localPosition.y;
		Bounds boostBound = NGUIMath.CalculateRelativeWidgetBounds (boostdetailGroup.transform);
		float boostBoundY = boostBound.size.y;
		
		Vector3 position = btnGroup.transform.localPosition;
		position.y = boostY - boostBoundY;
		btnGroup.transform.localPosition = position;
		
		sv.UpdatePosition ();
	}

	/// <summary>
	/// Undoes Init: the scroll view returns to its start, the templates are visible again, and the
	/// pooled clones are detached and destroyed. Any Rigidbody on the scroll view is set kinematic
	/// with gravity off.
	/// </summary>
	void Reset()
	{
		sv.ResetPosition ();
		Rigidbody body = sv.transform.GetComponent<Rigidbody> ();
		if (null != body) {
			body.isKinematic = true;
			body.useGravity = false;
		}

		HideTemplate (false);

		foreach (var obj in pool) {
			obj.transform.parent = null;
			PrefabManagerEx.Instance.Destroy(obj);
		}
		pool.Clear ();
	}

	void HideTemplate(bool hide)
	{
		resreward.gameObject.SetActive (!hide);
		myboostinfo.gameObject.SetActive (!hide);
		otherboostinfo.gameObject.SetActive (!hide);
	}

	/// <summary>
	/// The locals start at 0 and are overwritten by UpdateData from the player's leader fields
	/// before the map jump.
	/// </summary>
	public void GotoMycity()
	{
		int x, y, k;
		x = y = k = 0;
		DB.DatabaseTools.UpdateData (mytd.k, ref x);
		DB.DatabaseTools.UpdateData (mytd.x, ref y);
		DB.DatabaseTools.UpdateData (mytd.y, ref k);
		GoToTargetPlace (x, y, k);
	}

	/// <summary>
	/// Same as GotoMycity, but reads the opposing leader's fields.
	/// </summary>
	public void GotoEnemycity()
	{
		int x, y, k;
		x = y = k = 0;
		DB.DatabaseTools.UpdateData (othertd.k, ref x);
		DB.DatabaseTools.UpdateData (othertd.x, ref y);
		DB.DatabaseTools.UpdateData (othertd.y, ref k);
		GoToTargetPlace (x, y, k);
	}

	/// <summary>
	/// The report is rebuilt from the hashtable on every show, so Init always works on fresh typed
	/// data.
	/// </summary>
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);

		var jsonstring = Utils.Object2Json (param.hashtable);
		WarReport temp = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<WarReport> (jsonstring);
		wrc = temp.data;

		Init ();
	}

	/// <summary>
	/// Reset runs after base.OnHide and clears everything that Init spawned.
	/// </summary>
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);

		Reset ();
	}
}
