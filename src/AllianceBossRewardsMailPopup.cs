/*
 * Shows the alliance boss rewards mail as up to two reward groups, rank rewards first and base
 * rewards second, each spawned from one template and stacked downward. OnShow deserializes the
 * mail hashtable into AllianceBossRewardsContent. Init builds the header text and icon list for
 * each non-empty group, places the group, and finally moves the button row to just below the last
 * group. Spawned groups stay in pool until OnHide's Reset destroys them and turns the template
 * back on.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using Pathfinding.Serialization.JsonFx;
using UI;

public class AllianceBossRewardsMailPopup : BaseReportPopup
{
    /// <summary>
    /// Payload shape; the reward maps hold item ids as text with counts as values, and they start
    /// empty, so a payload without one of them gives a Count of 0 and that group is skipped.
    /// </summary>
    public class AllianceBossRewardsContent
    {
        public string rank;
        public int boss_id;
        public string damage_rate;
        public int fund;
        public int honor;

        public Dictionary<string, int> rank_reward = new Dictionary<string, int>();
        public Dictionary<string, int> base_reward = new Dictionary<string, int>();
    }

    public UIScrollView sv;

    public GameObject rewardsTemplate;
    
    List<GameObject> pool = new List<GameObject>();

    AllianceBossRewardsContent grc;

    void Init()
    {
        BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_winner", null);

        float size = NGUIMath.CalculateRelativeWidgetBounds(rewardsTemplate.transform).size.y;
        float singleItemSize = size;
        // pos tracks the top of the next free slot; it starts half a template height above the
        // template's own y and moves down one step per group.
        float pos = rewardsTemplate.transform.localPosition.y + singleItemSize / 2;

        //Rank Rewards
        if (grc.rank_reward.Count != 0)
        {
            AllianceBossRewardsGroup.Data ds = new AllianceBossRewardsGroup.Data();
            string text_rank_reward = ScriptLocalization.Get("mail_subtitle_damage_rewards", true);
            // The rank value fills placeholder "0" of the localized subject.
            Dictionary<string, string> rank_content_param = new Dictionary<string, string>()
            {
                {"0", grc.rank }
            };
            string content_rank_reward = ScriptLocalization.GetWithPara("mail_subject_damage_rewards", rank_content_param, true);

            string[] rewards_header = { text_rank_reward, content_rank_reward };

            ds.header = rewards_header;
            List<IconData> iconDatas = SummarizeRewards(grc.rank_reward, 1);

            // The fund shown with rank rewards is the payload fund scaled by the rank's fundRatio,
            // and 0 when the rank has no config row; e.g. fund 1000 and ratio 0.25 show "+250",
            // with the cast dropping any fraction.
            float score = 0f;
            var reward = ConfigManager.inst.DB_AllianceBossRankReward.Get(grc.rank);
            if (reward != null)
                score = reward.fundRatio;

            if (grc.fund != 0)
            {
                string fundIcon = "Texture/Alliance/alliance_fund";
                string fundtext = ScriptLocalization.Get("id_fund", true);
                int fundCount = (int)(grc.fund * score);
                IconData id = new IconData(fundIcon,
                    new string[] { fundtext, "+" + fundCount });

                iconDatas.Add(id);
            }

            ds.ilcd = new IconListComponentData(iconDatas);
            GameObject rankRewardGo = PrefabManagerEx.Instance.Spawn(rewardsTemplate, rewardsTemplate.transform.parent);
            pool.Add(rankRewardGo);
            AllianceBossRewardsGroup rr = rankRewardGo.GetComponent<AllianceBossRewardsGroup>();
            rr.SeedData(ds);

            // Each group takes the template height plus 15 and is centered in its step, and pos
            // ends at the bottom of that step for the next group.
            singleItemSize = size + 15;
            pos -= singleItemSize / 2;

            var p1 = rewardsTemplate.transform.localPosition;

            p1.y = pos;
            rankRewardGo.transform.localPosition = p1;

            pos -= singleItemSize / 2;
        }

        //Base Rewards
        if (grc.base_reward.Count != 0)
        {
            AllianceBossRewardsGroup.Data ds2 = new AllianceBossRewardsGroup.Data();

            string text_base_reward = ScriptLocalization.Get("mail_subtitle_victory_rewards", true);
            // The boss name for the subject comes from the boss config, looked up by boss_id.
            AllianceBossInfo info = ConfigManager.inst.DB_AllianceBoss.Get(grc.boss_id);
            Dictionary<string, string> base_content_param = new Dictionary<string, string>()
            {
                {"0",  ScriptLocalization.Get(info.name, true) }
            };
            string content_base_reward = ScriptLocalization.GetWithPara("mail_subject_victory_rewards", base_content_param, true);
            string[] rewards_header2 = new string[] { text_base_reward, content_base_reward };
            ds2.header = rewards_header2;
            List<IconData> iconDatas2 = SummarizeRewards(grc.base_reward, 1);

            // Here the fund is shown unscaled, and honor is added beside it when it is non-zero.
            if (grc.fund != 0)
            {
                string fundIcon = "Texture/Alliance/alliance_fund";
                string fundtext = ScriptLocalization.Get("id_fund", true);
                IconData id = new IconData(fundIcon,
                    new string[] { fundtext, "+" + grc.fund });
                iconDatas2.Add(id);
            }
            if (grc.honor != 0)
            {
                string honorIcon = "Texture/Alliance/alliance_honor";
                string honortext = ScriptLocalization.Get("id_honor", true);
                IconData id = new IconData(honorIcon,
                    new string[] { honortext, "+" + grc.honor });
                iconDatas2.Add(id);
            }
            ds2.ilcd = new IconListComponentData(iconDatas2);

            GameObject baseRewardGo = PrefabManagerEx.Instance.Spawn(rewardsTemplate, rewardsTemplate.transform.parent);
            pool.Add(baseRewardGo);

            AllianceBossRewardsGroup br = baseRewardGo.GetComponent<AllianceBossRewardsGroup>();
            br.SeedData(ds2);

            singleItemSize = size + 15;
            pos -= singleItemSize / 2;

            var p2 = rewardsTemplate.transform.localPosition;

            p2.y = pos;
            baseRewardGo.transform.localPosition = p2;

            pos -= singleItemSize / 2;
        }

        // The buttons move to where a next group would start; with neither group present, that is
        // half a template height above the template.
        var btnPos = btnCollectionBase.transform.localPosition;
        btnPos.y = pos;
        btnCollectionBase.transform.localPosition = btnPos;

        HideTemplate(true);
    }

    void HideTemplate(bool hide)
    {
        rewardsTemplate.SetActive(!hide);
    }

    private List<IconData> SummarizeRewards(Dictionary<string, int> rewards, int scale = 1)
    {
        // A null map gives null rather than an empty list.
        if (rewards == null) return null;

        List<IconData> data = new List<IconData>();
        foreach (var reward in rewards)
        {
            long itemId = 0;
            // The key text is parsed into the numeric item id used to look up the item config.
            DB.DatabaseTools.UpdateData(reward.Key, ref itemId);

            // The count is multiplied by scale; both callers pass 1, so counts show as given, e.g.
            // "X3".
            var count = reward.Value * scale;
            var internalItem = ConfigManager.inst.DB_Items.GetItem(itemId);
            string icon = internalItem.ImagePath;
            string text = ScriptLocalization.Get(internalItem.Loc_Name_Id, true);
			IconData id = new IconData(icon, new string[]{text, "X" + count});
            data.Add(id);
        }

        return data;
    }

    void Reset()
	{

		sv.ResetPosition ();

		HideTemplate (false);

		foreach (var go in pool) 
		{
			go.transform.parent = null;
            PrefabManagerEx.Instance.Destroy(go);
        }

		pool.Clear ();
    }

    public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);

		string json = Utils.Object2Json (param.hashtable);

		grc = JsonReader.Deserialize<AllianceBossRewardsContent>(json);

		Init ();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);

		Reset ();
    }
}
