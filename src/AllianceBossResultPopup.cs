/*
 * Shows the alliance boss fight result mail. OnShow deserializes the mail's hashtable into
 * AllianceBossResultContent, and Init looks up the boss config by boss_id to get its name, image
 * and stage background, then shows total HP, rally count and HP lost.
 */
using I2.Loc;
using Pathfinding.Serialization.JsonFx;
using UI;


public class AllianceBossResult
{
    public AllianceBossResultContent data;
}

public class AllianceBossResultContent
{
    public string k;
    public string x;
    public string y;
    public string name;
    public string hp;
    public string times;
    public string damage;
    public int is_win;
    public int  boss_id;
	public int  rally_times;
	public int  boss_total_hp;
	public int  boss_lost_hp;
}

public class AllianceBossResultPopup : BaseReportPopup
{	

	public UILabel body;

	public Icon content;

	public UILabel hint;

	const string bossiconpath = "Texture/AllianceBoss/";
	AllianceBossResultContent abrc;

	void Init()
	{
		BuilderFactory.Instance.HandyBuild (headerTexture, "Texture/AllianceBoss/mail_report_alliance_boss", null);

		body.text = param.mail.GetBodyString ();

		AllianceBossInfo bossInfo = ConfigManager.inst.DB_AllianceBoss.Get (abrc.boss_id);

		// The boss name shown comes from the config entry's localization key, not from the
		// payload's name field.
		string name = ScriptLocalization.Get(bossInfo.name, true);


		content.SetData(bossInfo.ImagePath, new string[]{ 
			name,
			abrc.boss_total_hp.ToString(),
			abrc.rally_times.ToString(),
			abrc.boss_lost_hp.ToString()});
		if(content.iconBackground != null)
			BuilderFactory.Instance.HandyBuild (content.iconBackground, bossInfo.StageImagePath, null, true, true);

		// The hint is hidden only when is_win is exactly 1; any other value, including 0, shows
		// it.
		if (abrc.is_win == 1) 
		{
			hint.gameObject.SetActive (false);
		} 
		else 
		{
			hint.gameObject.SetActive (true);
		}


	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);

		string json = Utils.Object2Json (param.hashtable);

		abrc = JsonReader.Deserialize<AllianceBossResultContent>(json);

		Init ();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);

	}

}
