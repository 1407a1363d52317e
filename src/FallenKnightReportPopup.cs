/*
 * Shows one battle report mail. OnShow turns the popup's hashtable into JSON and reads it with
 * JsonFx into report content. Init then fills the header, the defender card, the attacker card
 * with troop-loss figures, and one row per defending troop detail stacked downward from a
 * template. OnHide calls Reset, which destroys those rows and shows the template again. The two
 * goto methods parse the defender or attacker position strings to ints and move there.
 */
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public class FallenKnightReportPopup : BaseReportPopup
{
	private FallenKnightReportContent wrc;
	public UIScrollView sv;
	public Icon defenderInfo;
	public Icon knightInfo;
	public Icon defenderDetail;
	public UILabel content;
	private List<GameObject> pool = new List<GameObject>();
	public float gapX = 100f;

	private void Init()
	{
		BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_winner", null, true, false, string.Empty);
		time.text = Utils.FormatTimeForMail(mailtime);
		content.text = maildata.GetBodyString();

		string defenderPortrait = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + wrc.defender.portrait;
		// A missing acronym adds nothing to the name, because concatenating null yields an empty
		// string. An acronym "XY" instead puts "(XY)" before the name.
		string defenderAcronym = wrc.defender.acronym != null ? "(" + wrc.defender.acronym + ")" : null;
		string defenderName = defenderAcronym + wrc.defender.name;
		string defenderCoords = " X: " + wrc.defender.x + " Y: " + wrc.defender.y;
		defenderInfo.SetData(defenderPortrait, wrc.defender.icon, wrc.defender.lord_title, new string[] { defenderName, defenderCoords });

		// The attacker card is filled only if a user record exists for its uid; otherwise it is
		// left untouched.
		DB.UserData knightUser = DB.DBManager.inst.DB_User.Get(wrc.attacker.uid);
		if (knightUser != null)
		{
			string knightPortrait = knightUser.PortraitIconPath;
			string knightName = I2.Loc.ScriptLocalization.Get(knightUser.userName, true);
			string knightCoords = " X: " + wrc.attacker.x + " Y: " + wrc.attacker.y;
			// Loss rate is lost troops over starting troops as a percentage with one decimal:
			// start 1000 and end 750 give 250 lost and "25.0%".
			long lostTroops = wrc.attacker.start_total_troops - wrc.attacker.end_total_troops;
			long totalTroops = wrc.attacker.start_total_troops;
			float lostRate = (float)lostTroops / totalTroops * 100f;
			string lostRateText = lostRate.ToString("f1") + "%";
			knightInfo.SetData(knightPortrait, knightUser.Icon, knightUser.LordTitle, new string[] { knightName, knightCoords, totalTroops.ToString(), lostTroops.ToString(), lostRateText });
		}

		float detailY = defenderDetail.transform.localPosition.y;
		// Each row takes the template's height plus 2 units, and rows are placed downward starting
		// from the template's own y.
		float detailHeight = NGUIMath.CalculateRelativeWidgetBounds(defenderDetail.transform).size.y + 2f;
		string playerUid = PlayerData.inst.uid.ToString();
		// Moves the viewing player's own details to the front. List.Sort is not stable, so the
		// other rows may change order.
		wrc.defender_troop_detail.Sort((d1, d2) =>
		{
			bool firstIsPlayer = d1.uid == playerUid;
			bool secondIsPlayer = d2.uid == playerUid;
			if (firstIsPlayer == secondIsPlayer)
				return 0;
			return firstIsPlayer ? -1 : 1;
		});

		foreach (TroopDetail troopDetail in wrc.defender_troop_detail)
		{
			string portrait = "Texture/Hero/Portrait_Icon/player_portrait_icon_" + troopDetail.portrait;
			string acronym = troopDetail.acronym != null ? "(" + troopDetail.acronym + ")" : null;
			string name = acronym + troopDetail.name;
			long troopLost = troopDetail.CalculateTroopLost();
			long troopTotal = troopDetail.CalculateTroop();
			string killRate = string.Empty;
			// When a uid has no kill rate, TryGetValue sets killRate to null and the cell shows
			// only "%". A missing score shows 0.
			wrc.kill_rate.TryGetValue(troopDetail.uid, out killRate);
			long npcScore = 0L;
			wrc.npc_score.TryGetValue(troopDetail.uid, out npcScore);

			GameObject detailItem = Utils.DuplicateGOB(defenderDetail.gameObject, defenderDetail.transform.parent);
			pool.Add(detailItem);
			Icon detailIcon = detailItem.GetComponent<Icon>();
			detailIcon.SetData(portrait, troopDetail.icon, troopDetail.lord_title, new string[] { name, npcScore.ToString(), troopDetail.CalculatePowerLost().ToString(), troopLost.ToString(), troopDetail.CalculateTroopWounded().ToString(), killRate + "%" });

			Vector3 position = detailItem.transform.localPosition;
			position.y = detailY;
			detailItem.transform.localPosition = position;
			detailY -= detailHeight;
		}

		ArrangeLayout();
		// The template is hidden only after all copies are made, so only the copies remain
		// visible.
		HideTemplate(true);
	}

	private void ArrangeLayout()
	{
		sv.UpdatePosition();
	}

	/// <summary>
	/// Each copy is detached from its parent before destruction. The template is shown again so
	/// that it is active when Init copies it next time.
	/// </summary>
	private void Reset()
	{
		sv.ResetPosition();
		Rigidbody body = sv.transform.GetComponent<Rigidbody>();
		if (body != null)
		{
			body.isKinematic = true;
			body.useGravity = false;
		}
		HideTemplate(false);
		foreach (GameObject item in pool)
		{
			item.transform.parent = null;
			PrefabManagerEx.Instance.Destroy(item);
		}
		pool.Clear();
	}

	private void HideTemplate(bool hide)
	{
		defenderDetail.gameObject.SetActive(!hide);
	}

	public void GotoMycity()
	{
		int k = 0;
		int x = 0;
		int y = 0;
		DB.DatabaseTools.UpdateData(wrc.defender.k, ref k);
		DB.DatabaseTools.UpdateData(wrc.defender.x, ref x);
		DB.DatabaseTools.UpdateData(wrc.defender.y, ref y);
		GoToTargetPlace(k, x, y);
	}

	public void GotoEnemycity()
	{
		int k = 0;
		int x = 0;
		int y = 0;
		DB.DatabaseTools.UpdateData(wrc.attacker.k, ref k);
		DB.DatabaseTools.UpdateData(wrc.attacker.x, ref x);
		DB.DatabaseTools.UpdateData(wrc.attacker.y, ref y);
		GoToTargetPlace(k, x, y);
	}

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		// The hashtable needs a data key whose fields match FallenKnightReportContent by name.
		// Init reads wrc, so it must run after this assignment.
		string json = Utils.Object2Json(param.hashtable);
		FallenKnightReport report = JsonReader.Deserialize<FallenKnightReport>(json);
		wrc = report.data;
		Init();
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		Reset();
	}
}
