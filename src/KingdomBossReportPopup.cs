/*
 * Shows a battle report for an attack on a kingdom boss: the attacker's and the boss's details, a
 * bar of the boss's remaining troops, the rewards attached to the mail and a button that claims
 * them. OnShow reads the mail and the report hashtable, ConfigReward parses the attachment into
 * _reward, and then Init fills the widgets; through UpdateReward, Init also spawns one
 * RewardRender for each resource, item and gold entry. Claiming sends a request, and once it
 * succeeds the mail's status is set to 2 and the collection animation plays from the same
 * attachment. OnHide resets the scroll view and the pooled objects.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;
using Pathfinding.Serialization.JsonFx;
using I2.Loc;

/// <summary>
/// Kingdom boss report popup.
/// </summary>
public class KingdomBossReportPopup : BaseReportPopup
{

	/// <summary>
	/// Folder prefix for boss textures; Init appends "world_boss" to it to build the header texture
	/// path.
	/// </summary>
	private const string bossiconpath = "Texture/AllianceBoss/";

	/// <summary>
	/// Report parsed from the popup's hashtable in OnShow; every other method reads attacker and
	/// defender data from it, so it must be set before Init runs.
	/// </summary>
	private KingdomBossReportContent kbrc;
	/// <summary>
	/// The popup's mail cast to WarMessage. Its attachment_status decides whether the receive
	/// button is enabled, and its category and mailID identify the mail in the claim request.
	/// </summary>
	private WarMessage warMessage;
	public UIScrollView sv;
	public UITable grid;
	public UITable rewardsContentTable;

	/// <summary>
	/// The reward render.
	/// </summary>
	public GameObject rewardRender;

	/// <summary>
	/// The receive button.
	/// </summary>
	public UIButton receiveBtn;
	/// <summary>
	/// The table.
	/// </summary>
	public UITable contentTable;
	/// <summary>
	/// The leader.
	/// </summary>
	public Icon leader;
	/// <summary>
	/// The boss.
	/// </summary>
	public Icon boss;

	/// <summary>
	/// The list.
	/// </summary>
	public IconListComponent list;
	/// <summary>
	/// The trooptemplate.
	/// </summary>
	public GameObject trooptemplate;

	/// <summary>
	/// The content.
	/// </summary>
	public UILabel content;
	/// <summary>
	/// The damage slider.
	/// </summary>
	public UISlider damageSlider;
	/// <summary>
	/// The begintroops.
	/// </summary>
	public UISprite begintroops;
	/// <summary>
	/// The progress desc.
	/// </summary>
	public UILabel progressDesc;
	private List<GameObject> pool = new List<GameObject>();
	/// <summary>
	/// Rewards parsed from the attachment; null when the mail has no attachment hashtable, and in
	/// that case UpdateReward hides the reward table.
	/// </summary>
	private SystemMessage.Reward _reward;
	/// <summary>
	/// Renderers spawned by UpdateResources, UpdateItems and UpdateGold; Clean destroys them all
	/// before a new set is built, so showing the popup again does not stack rewards.
	/// </summary>
	private List<RewardRender> rewardsrenders = new List<RewardRender>();

	public KingdomBossReportPopup()
	{
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	private void Init()
	{
		// Boss config entry looked up by the defender's uid; it supplies the level and localized
		// name shown beside the boss icon.
		KingdomBossStaticInfo info = ConfigManager.inst.DB_KingdomBoss.GetItem(kbrc.defender.uid);

		BuilderFactory.Instance.HandyBuild (headerTexture, bossiconpath + "world_boss", null);

		leader.SetData ("Texture/Hero/Portrait_Icon/player_portrait_icon_" + kbrc.attacker.portrait, kbrc.attacker.icon, kbrc.attacker.lord_title, new string[] {
			kbrc.attacker.fullname,
			kbrc.attacker.site
		});
		string bossName = Utils.XLAT("id_lv") + info.BossLevel+" " + info.LocalName;
		// The second text is the boss's remaining troops and the third is its losses in this
		// fight; for example, a start of 800 and an end of 600 give 200.
		boss.SetData ("Texture/Events/icon_world_boss", new string[]{
			bossName,
			kbrc.defender.end_total_troops.ToString(),
			(kbrc.defender.start_total_troops - kbrc.defender.end_total_troops).ToString(),
			kbrc.defender.site
		});
		// A report without an original total falls back to the start total, so the bar below
		// divides by the troops the boss had when this attack began.
		if (kbrc.defender.original_total_troops == 0) {
			kbrc.defender.original_total_troops = kbrc.defender.start_total_troops;
		}
		// Remaining troops as a fraction of the original total: an original of 1000 and an end of
		// 600 give 0.6 on the slider and "60.00%" in the label.
		float percentage = (float)(kbrc.defender.end_total_troops) / kbrc.defender.original_total_troops;
		damageSlider.value = percentage;
		// Scales the start total onto a bar 574 units wide: a start of 800 out of an original 1000
		// gives 459.2, which is truncated to a width of 459.
		float widthOffset = (float)(kbrc.defender.start_total_troops)/kbrc.defender.original_total_troops * 574;
		begintroops.width = (int)widthOffset;
		progressDesc.text = string.Format ("{0:0.00%}", percentage);
		// The template row is filled from attacker fields copied into a MemberDetail, with uid
		// converted to a string.
		MemberInfoItem infoItem = trooptemplate.GetComponent<MemberInfoItem>();
		MemberDetail member = new MemberDetail();
		member.k = kbrc.attacker.k;
		member.x = kbrc.attacker.x;
		member.y = kbrc.attacker.y;
		member.icon = kbrc.attacker.icon;
		member.acronym = kbrc.attacker.acronym;
		member.name = kbrc.attacker.name;
		member.portrait = kbrc.attacker.portrait;
		member.uid = kbrc.attacker.uid.ToString();
		member.start_troops = kbrc.attacker.start_total_troops;
		member.kill_troops = kbrc.attacker.kill_total_troops;
		infoItem.SeedData (member);
		// Reward renderers must exist before the tables are repositioned on the next lines.
		UpdateReward();
		grid.Reposition ();
		rewardsContentTable.Reposition();
		// The outer content table is flagged after a 0.001-second delay rather than at once, so
		// its layout runs after the inner tables have been repositioned.
		Utils.ExecuteInSecs (0.001f, delegate {
			contentTable.repositionNow = true;
		});
        // Only status 1 enables the button. GainAttachmentCallBack sets the status to 2 after a
        // successful claim, so reopening the report afterwards leaves the button disabled.
        receiveBtn.isEnabled = warMessage.attachment_status == 1;
        if (receiveBtn.isEnabled)
        {
            EventDelegate.Add(receiveBtn.onClick, HandleReceiveBtnClick);
        }
	}

    /// <summary>
    /// Updates the data.
    /// </summary>
    private void UpdateReward()
    {
        // Destroys renderers left over from an earlier show before new ones are added.
        Clean();
        if (null == _reward)
        {
            rewardsContentTable.gameObject.SetActive(false);
        }
        else
        {
            rewardsContentTable.gameObject.SetActive(true);
            // Renderers are added to the grid in this order: resources, then items, then gold.
            UpdateResources();		UpdateItems();		UpdateGold();
        }
		// The boss config supplies the two values that replace placeholders "0" and "1" in the
		// localized battle text.
		KingdomBossStaticInfo info = ConfigManager.inst.DB_KingdomBoss.GetItem(kbrc.defender.uid);
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic.Add ("0",info.unitDamege.ToString());
		dic.Add ("1",info.effectiveUnit.ToString());
		content.text = ScriptLocalization.GetWithPara("mail_subject_kingdom_boss_battle",dic);
		grid.repositionNow = true;
		rewardsContentTable.repositionNow = true;
    }

    /// <summary>
    /// Configs the reward.
    /// </summary>
    private void ConfigReward()
    {
        // Rebuilds _reward from the mail's "attachment" hashtable. It is null when there is no
        // attachment; otherwise it holds only the sections whose keys are present.
        Hashtable attachment = this.param.mail.data["attachment"] as Hashtable;
        _reward = null;
        if (null == attachment)
        {
            return;
        }
        _reward = new SystemMessage.Reward();
        if (attachment.ContainsKey("item"))
        {
            _reward.items = new List<SystemMessage.ItemReward>();
            Hashtable items = attachment["item"] as Hashtable;
            foreach (DictionaryEntry a in items)
            {
                long itemid = 0;
                int num = 0;
                // Item keys are parsed as long item ids and values as int amounts; both start at 0
                // before parsing.
                DatabaseTools.UpdateData(a.Key.ToString(), ref itemid);
                DatabaseTools.UpdateData(a.Value.ToString(), ref num);

				SystemMessage.ItemReward item = new SystemMessage.ItemReward
                {
                    internalID = itemid,
                    amount = num,
                };
				_reward.items.Add(item);
            }
        }

        if (attachment.ContainsKey("resource"))
        {
            _reward.resources = new List<SystemMessage.ResourceReward>();
            Hashtable resources = attachment["resource"] as Hashtable;
            // Each resource key, such as "food", is kept as the resource name, and its value is
            // parsed as the amount.
            foreach (DictionaryEntry res in resources)
            {
                int num = 0;
                DatabaseTools.UpdateData(res.Value.ToString(), ref num);
                SystemMessage.ResourceReward r = new SystemMessage.ResourceReward
                {
                    resourceName = res.Key.ToString(),
                    amount = num,
                };
                _reward.resources.Add(r);
            }
        }
        if (attachment.ContainsKey("item"))
        {
            _reward.items = new List<SystemMessage.ItemReward>();
            Hashtable items = attachment["item"] as Hashtable;
            foreach (DictionaryEntry a in items)
            {
                long itemid = 0;
                int num = 0;
                DatabaseTools.UpdateData(a.Key.ToString(), ref itemid);
                DatabaseTools.UpdateData(a.Value.ToString(), ref num);

                SystemMessage.ItemReward item = new SystemMessage.ItemReward
                {
                    internalID = itemid,
                    amount = num,
                };
                _reward.items.Add(item);
            }
        }

        // A gold value that cannot be parsed is logged and leaves the amount at 0, but a
        // GoldReward is still created.
        if (attachment.ContainsKey("gold"))
        {
            long num = 0;
            try
            {
                num = Utils.TryParseLong(attachment, "gold");
            }
            catch
            {
                D.error("Mail gold is not int num");
            }

            _reward.goldReward = new SystemMessage.GoldReward
            {
                amount = num,
            };
        }
    }
    /// <summary>
    /// Spawns one active RewardRender in the grid for each resource reward and records it so Clean
    /// can remove it.
    /// </summary>
    private void UpdateResources()
    {
        if (null != _reward)
        {
            List<SystemMessage.ResourceReward> rewards = _reward.resources;
            if (null != rewards)
            {
                for (int i = 0; i < rewards.Count; ++i)
                {
                    GameObject a = NGUITools.AddChild(grid.transform.gameObject, rewardRender);
                    a.SetActive(true);
                    RewardRender b = a.GetComponent<RewardRender>();
                    b.Feed(rewards[i]);
                    rewardsrenders.Add(b);
                }
            }
        }
    }    private void UpdateGold()
    {
        // Gold adds at most one renderer, because the reward holds a single GoldReward.
        if (null != _reward)
        {
            SystemMessage.GoldReward rewards = _reward.goldReward;
            if (null != rewards)
            {
                GameObject a = NGUITools.AddChild(grid.transform.gameObject, rewardRender);
                a.SetActive(true);
                RewardRender b = a.GetComponent<RewardRender>();
                b.Feed(rewards);
                rewardsrenders.Add(b);
            }
        }
    }

    /// <summary>
    /// Clean this instance.
    /// </summary>
    private void Clean()
    {
        // Destroys the GameObject of each tracked renderer, then empties the list so the next
        // update starts with none.
        foreach (RewardRender a in rewardsrenders)
        {
            UnityEngine.Object.Destroy(a.gameObject);
        }
        rewardsrenders.Clear();
    }

    /// <summary>
    /// Updates the items.
    /// </summary>
    private void UpdateItems()
    {
        if (null != _reward)
        {
            List<SystemMessage.ItemReward> rewards = _reward.items;
            if (null != rewards)
            {
                for (int i = 0; i < rewards.Count; ++i)
                {
                    GameObject a = NGUITools.AddChild(grid.transform.gameObject, rewardRender);
                    a.SetActive(true);
                    RewardRender b = a.GetComponent<RewardRender>();
                    b.Feed(rewards[i]);
                    rewardsrenders.Add(b);
                }
            }
        }
    }

	/// <summary>
	/// Refresh this instance.
	/// </summary>
	private void Reset()
	{
		// Returns the scroll view to its start and, if its object has a Rigidbody, makes that body
		// kinematic without gravity.
		sv.ResetPosition();
		Rigidbody v = sv.transform.GetComponent<Rigidbody>();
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
		trooptemplate.SetActive (!hide);
	}

	public void GotokingdomBoss(){
		int K = 0;
		int X = 0;
		int Y = 0;
		// The defender's coordinates are parsed into ints that start at 0, and then the view jumps
		// there; GotoMyCity does the same with the attacker's coordinates.
		DatabaseTools.UpdateData (kbrc.defender.k, ref K);
		DatabaseTools.UpdateData (kbrc.defender.x, ref X);
		DatabaseTools.UpdateData (kbrc.defender.y, ref Y);
		GoToTargetPlace (K, X, Y);
	}
	public void GotoMyCity(){
		int K = 0;
		int X = 0;
		int Y = 0;
		DatabaseTools.UpdateData (kbrc.attacker.k, ref K);
		DatabaseTools.UpdateData (kbrc.attacker.x, ref X);
		DatabaseTools.UpdateData (kbrc.attacker.y, ref Y);
		GoToTargetPlace (K, X, Y);
	}

    protected void HandleReceiveBtnClick()
    {
        // The button is disabled before the request so it cannot send another claim while one is
        // pending; CancelInvoke stops any Invoke calls scheduled on this component.
        receiveBtn.isEnabled = false;
        CancelInvoke();
        PlayerData.inst.mail.API.GainAttachment((int)warMessage.category, warMessage.mailID, this.GainAttachmentCallBack);
    }
    protected void GainAttachmentCallBack(bool ok, object obj)
    {
        // Only a successful claim changes the status and plays the animation; on failure the
        // button stays disabled for this showing.
        if (ok)
        {
            warMessage.attachment_status = 2;
            CollectRewards();
        }
    }

    private void CollectRewards()
    {
        // ConfigReward built _reward from this same attachment and creates a Reward whenever the
        // attachment exists, so the resource list below is read from that object.
        Hashtable attachment = this.param.mail.data["attachment"] as Hashtable;
        if (null == attachment)
        {
            return;
        }
        // The attachment is round-tripped through JSON to obtain typed item ids and counts in
        // RewardData.
        string jsonReward = Utils.Object2Json(attachment);
        RewardData datareward = JsonReader.Deserialize<RewardData>(jsonReward);
        if (null != datareward.item)
        {
            // The animator's queue is cleared only when there are items; each item's icon path
            // comes from its item config.
            RewardsCollectionAnimator.Instance.Clear();
            foreach (KeyValuePair<string, int> kvp in datareward.item)
            {
                long itemid = 0;
                DatabaseTools.UpdateData(kvp.Key, ref itemid);
                int num = kvp.Value;
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemid);
                ItemRewardInfo.Data ird = new ItemRewardInfo.Data();
                ird.icon = info.ImagePath;
                ird.count = num;
                RewardsCollectionAnimator.Instance.items.Add(ird);
            }
        }
        List<SystemMessage.ResourceReward> listRr = _reward.resources;
        if (null != listRr)
        {
            for (int i = 0; i < listRr.Count; i++)
            {
                ResRewardsInfo.Data rrd = new ResRewardsInfo.Data();
                rrd.count = listRr[i].amount;
                // Names other than the four cases leave rrd.rt at its default value and are still
                // added.
                switch (listRr[i].resourceName)
                {
                    case "food":
                        rrd.rt = ResRewardsInfo.ResType.Food;
                        break;
                    case "wood":
                        rrd.rt = ResRewardsInfo.ResType.Wood;
                        break;
                    case "ore":
                        rrd.rt = ResRewardsInfo.ResType.Ore;
                        break;
                    case "silver":
                        rrd.rt = ResRewardsInfo.ResType.Silver;
                        break;
                    default:
                        break;
                }
                RewardsCollectionAnimator.Instance.Ress.Add(rrd);
            }
        }
        RewardsCollectionAnimator.Instance.CollectItems(false);
        RewardsCollectionAnimator.Instance.CollectResource(false);
    }
	/// <summary>
	/// Raises the show event.
	/// </summary>
	/// <param name="orgParam">Org parameter.</param>
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
        warMessage = this.param.mail as WarMessage;
		string jsonReport = Utils.Object2Json (this.param.hashtable);
		kbrc = JsonReader.Deserialize<KingdomBossReportContent>(jsonReport);
        // ConfigReward must run before Init, because UpdateReward inside Init reads _reward;
        // warMessage must be set before Init checks the receive button.
        ConfigReward();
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
		// Reset does not touch rewardsrenders; Clean destroys those on the next show.
		Reset ();
	}
	

}
