/*
 * Shows the alliance boss attack report mail. OnShow turns the mail's hashtable into JSON and
 * deserializes it into AllianceBossReportContent. Init then fills the header, the leader and boss
 * icons, the boss troop bars and one spawned row per attacking member. The spawned rows are kept
 * in pool, and OnHide's Reset destroys them and turns the row template back on, so each show
 * starts from the template alone.
 */
using I2.Loc;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using UI;

public class AllianceBossReportPopup : BaseReportPopup
{
	public UIScrollView sv;
	
	public Icon leader;
	public Icon boss;

	public GameObject trooptemplate;

	public UILabel content;

    public UISlider damageSlider;

    public UISprite begintroops;
    

    const string bossiconpath = "Texture/AllianceBoss/";
	AllianceBossReportContent abrc;
    List<GameObject> pool = new List<GameObject>();
	
    void Init()
	{
		BuilderFactory.Instance.HandyBuild (headerTexture, "Texture/AllianceBoss/mail_report_alliance_boss", null);

		content.text = param.mail.GetBodyString ();

		leader.SetData("Texture/Hero/Portrait_Icon/player_portrait_icon_" + abrc.attacker.portrait, abrc.attacker.icon, abrc.attacker.lord_title, new string[] { abrc.attacker.fullname, abrc.attacker.site });
		boss.SetData (bossiconpath + abrc.defender.portrait, new string[]{ 
			ScriptLocalization.Get (abrc.defender.name, true), 
			abrc.defender.hpremained,
            abrc.defender.hpreduced});

		AllianceBossInfo bossInfo = ConfigManager.inst.DB_AllianceBoss.Get ((int)abrc.defender.uid);
		if(bossInfo != null && boss.iconBackground != null)
			BuilderFactory.Instance.HandyBuild (boss.iconBackground, bossInfo.StageImagePath, null, true, true);

        // An original total of zero is replaced by the start total, because the ratios below
        // divide by it; e.g. start 800, end 200 and original 1000 give a slider value of 0.2 and a
        // start bar 0.8 × 574 = 459 wide after truncation.
        if (abrc.defender.original_total_troops == 0)
            abrc.defender.original_total_troops = abrc.defender.start_total_troops;
        float process = (float)abrc.defender.end_total_troops / abrc.defender.original_total_troops;

        damageSlider.value = process;
        float initValue = (float)abrc.defender.start_total_troops / abrc.defender.original_total_troops;
        initValue *= 574f;
        begintroops.width = (int)initValue;

        ///Pool
        float contentLength = 0;
        // Rows are laid out downward from the template: each step is the template height plus 15,
        // and each row is centered in its step; e.g. template y 0 and height 100 put rows at -7.5
        // and -122.5.
        float size = NGUIMath.CalculateRelativeWidgetBounds(trooptemplate.transform).size.y;
		float singleItemSize = size;
		float pos = trooptemplate.transform.localPosition.y + singleItemSize / 2;
		for (int i = 0; i < abrc.attacker_troop_detail.Count; i++)
		{           

			GameObject go = PrefabManagerEx.Instance.Spawn(trooptemplate,trooptemplate.transform.parent);
			pool.Add (go);
			MemberInfoItem item = go.GetComponent<MemberInfoItem>();
			item.SeedData(abrc.attacker_troop_detail[i]);

			singleItemSize = size + 15;
			contentLength += singleItemSize;

			pos -= singleItemSize / 2;
			var p = trooptemplate.transform.localPosition;
			p.y = pos;
			go.transform.localPosition = p;
			pos -= singleItemSize / 2;
        }
        // The template is hidden only after cloning, so the clones start active while the template
        // itself stays out of the list.
        HideTemplate(true);
    }

	void Reset()
	{
		sv.ResetPosition ();

        //Reset layout manager
        Rigidbody rb = sv.transform.GetComponent<Rigidbody>();
        if (null != rb)
        {
            rb.isKinematic = true;
            rb.useGravity = false;
        }   

        HideTemplate (false);

		foreach (var go in pool)
		{
			go.transform.parent = null;
            PrefabManagerEx.Instance.Destroy(go);
        }

		pool.Clear ();
    }

    void HideTemplate(bool hide)
    {
        trooptemplate.SetActive(!hide);
    }

	public void GotoMycity()
	{
		int xx = 0, yy = 0, kk = 0;

		DB.DatabaseTools.UpdateData(abrc.k, ref xx);
		DB.DatabaseTools.UpdateData(abrc.x, ref yy);
		DB.DatabaseTools.UpdateData(abrc.y, ref kk);
		GoToTargetPlace(xx, yy, kk);
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);

		// Round-trips the hashtable through JSON to get a typed object; abrc must be set before
		// Init reads it.
		string json = Utils.Object2Json (param.hashtable);

		abrc = JsonReader.Deserialize<AllianceBossReportContent>(json);

		Init ();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);

        Reset();
    }

}
