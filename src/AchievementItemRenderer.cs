/*
 * Draws one achievement row: name, description, stars, progress bar, reward and claim button.
 * SetData stores the id, and UpdateUI reads the static config, the progress presenter and the
 * player's stored achievement state. While the reward is unclaimed, the row listens to the
 * per-second Oscillator tick, and RefreshProgress redraws the stars and progress each second,
 * showing the claim button once the goal is met. Once the reward is claimed, the row unsubscribes
 * and FinishHandler shows full stars and the finished marker. OnClaimHandler queues the reward
 * icons and sends the claim request; on success it plays the collection animation and asks the
 * list to re-sort.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

public class AchievementItemRenderer : MonoBehaviour
{
    public Action OnResortHandler;

    public QuestIconRenderer icon;
    public UILabel achievementName;
    public UILabel desc;
    public UIButton claim;
    public UIProgressBar progressValue;
    public UILabel progressContent;
    public UILabel rewardCount;
    public GameObject finishGo;
    public GameObject rewards;
    public StarGroup stars;
    /// <summary>
    /// 奖励icon
    /// </summary>
    public Icon rewardItemIcon;
    /// <summary>
    /// "需要X颗星"
    /// </summary>
    public UILabel lordTitleTip;


    /// <summary>
    /// Working id. UpdateUI copies it into AchievementId and GroupId, which the list reads for
    /// lookups and sorting.
    /// </summary>
    private long achievementid;
    public long AchievementId { get; private set; }
    public long GroupId { get; private set; }

	public void SetData(long id)
    {
        achievementid = id;
        UpdateUI();
    }

    private void UpdateUI()
    {
        AchievementInfo info = ConfigManager.inst.DB_Achievement.GetData(achievementid);
        AchievementMainInfo mainInfo = ConfigManager.inst.DB_AchievementMain.GetData(info.GroupID);
        AchievementId = achievementid;
        GroupId = info.GroupID;
        BasePresent present = Utils.GetBasePresentByID(achievementid);
        present.Refresh();
        string progress = present.GetProgressContent();
        // Progress text is read as current/target, and the part after '/' becomes placeholder "1";
        // for example, "3/10" gives "10".
        string[] pro = progress.Split('/');
        string currentStep = string.Empty;
        if (pro.Length > 1)
        {
            currentStep = pro[1];
        }
        // A target of "1" is replaced by the configured Value when that is larger: "0/1" with
        // Value 5 shows 5.
        if (currentStep == "1" && info.Value > 1)
        {
            currentStep = info.Value.ToString();
        }

		icon.SetData(achievementid);
        achievementName.text = ScriptLocalization.Get(mainInfo.LocName,true);

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("1",currentStep);
        // For equip achievements, the text after '=' in Formula selects an equip_color_ key for
        // placeholder "2". For example, "x=3" gives equip_color_3.
        if (mainInfo.Category == "equip")
        {
            //独立成就
            int index = info.Formula.IndexOf('=');
            if (index > -1)
            {
                string s = info.Formula.Substring(index + 1, info.Formula.Length - (index + 1));
                string key = "equip_color_" + s;
                s = ScriptLocalization.Get(key,true);//对方装备为蓝色
                dic.Add("2",s);
			}
        }
          
        desc.text = ScriptLocalization.GetWithPara(mainInfo.LocDesc, dic, true);

        rewardCount.text = info.ItemCount.ToString();
        var lordInfo = ConfigManager.inst.DB_Achievement.GetLordItemAchievementInfo(info);
        // The lord-item icon and its star tip appear only when a lord item exists and its star
        // requirement is at least this achievement's star value; otherwise the icon is hidden.
        if (lordInfo != null && lordInfo.Lord_Item > 0 && lordInfo.Star >= info.Star)
        {
            var itemInfo = ConfigManager.inst.DB_Items.GetItem(lordInfo.Lord_Item);
            var data = new IconData(itemInfo.ImagePath, lordInfo.LordItemCount.ToString());
            data.Data = lordInfo.Lord_Item;
            this.rewardItemIcon.gameObject.SetActive(true);
            rewardItemIcon.StopAutoFillName();
            rewardItemIcon.StartAutoTip();
            rewardItemIcon.FeedData(data);
            var dic1 = new Dictionary<string, string>();
            dic1.Add("0",lordInfo.Star.ToString());
            var tipString = "achievement_star_reward_subtitle";
            lordTitleTip.text = ScriptLocalization.GetWithPara(tipString, dic1, true);
        }
        else
        {
            this.rewardItemIcon.gameObject.SetActive(false);
            lordTitleTip.text = string.Empty;
        }

        var data1 = DB.DBManager.inst.DB_Achievements.Get(achievementid);
        if (!data1.IsClaim)
        {
            NGUITools.SetActive(rewards, true);
            NGUITools.SetActive(finishGo, false);
            RefreshProgress();
            // Removing before adding keeps the row from subscribing twice when SetData is called
            // again.
            RemoveEventHandler();
            AddEventHandler();
        }
        else
        {
            RemoveEventHandler();
            FinishHandler();
        }
    }

    public void OnClaimHandler()
    {
        // Per-second updates stop at once so the row does not redraw while the claim is pending.
        RemoveEventHandler();
		NGUITools.SetActive(rewards, false);
		//播放一段
		RewardsCollectionAnimator.Instance.Clear();
		AchievementInfo info = ConfigManager.inst.DB_Achievement.GetData(achievementid);
		if (info.Item_ID > 0)
		{
			long itemID = info.Item_ID;
			int count = info.ItemCount;
			ItemStaticInfo data = ConfigManager.inst.DB_Items.GetItem(itemID);
			ItemRewardInfo.Data reward = new ItemRewardInfo.Data();
			reward.count = count;
			reward.icon = data.ImagePath;
			RewardsCollectionAnimator.Instance.items.Add(reward);
		}
		if (info.Lord_Item > 0)
		{
			long itemID = info.Lord_Item;
			int count = info.LordItemCount;
			ItemStaticInfo data = ConfigManager.inst.DB_Items.GetItem(itemID);
			ItemRewardInfo.Data reward = new ItemRewardInfo.Data();
			reward.count = count;
			reward.icon = data.ImagePath;
			RewardsCollectionAnimator.Instance.items.Add(reward);
		}

        // Success plays the sound and the animation and calls the list's re-sort callback; a
        // failed request drops the queued icons and redraws the row.
        RequestManager.inst.SendRequest("Achievement:collectReward", Utils.Hash("city_id", PlayerData.inst.cityId, "achievement_id", achievementid), (bool ret, object data) => {
            if (ret)
            {
				AudioManager.Instance.PlaySound("sfx_claim", false);
				RewardsCollectionAnimator.Instance.CollectItems(false);
				if (OnResortHandler != null)
				{
					OnResortHandler();
				}
            }
            else
            {
				RewardsCollectionAnimator.Instance.Clear();
				if (this != null && isActiveAndEnabled)
				{
					UpdateUI();
				}
            }
        }, true);
    }
    void OnDisable()
    {
        // Unsubscribing on disable stops ticks from reaching an inactive row.
        RemoveEventHandler();
    }

    public void Clear()
    {
        RemoveEventHandler();
    }
    private void AddEventHandler()
    {
        // Subscribes only once the game engine reports ready; before that, the row does not update
        // on its own.
        if (GameEngine.IsReady())
        {
            Oscillator.Instance.secondEvent += Process;
        }
    }
    void Process(int tiem)
    {
        RefreshProgress();
    }
    private void RemoveEventHandler()
    {
        // Skipped when Oscillator.IsAvailable is false.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= Process;
        }
    }
    void FinishHandler()
    {
        DB.AchievementData dbData = DB.DBManager.inst.DB_Achievements.Get(achievementid);
        // A claimed achievement always shows all of its stars lit.
        stars.SetCount(dbData.MaxStarCount, dbData.MaxStarCount);
        NGUITools.SetActive(claim.gameObject, false);
        NGUITools.SetActive(rewards, false);
        NGUITools.SetActive(finishGo, true);

        var present = dbData.Present;
        if (present != null)
        {
            progressValue.value = present.GetProgressBarValue();
            progressContent.text = present.GetProgressContent();
        }
    }
	void RefreshProgress()
    {
        var dbData = DB.DBManager.inst.DB_Achievements.Get(achievementid);
        // A claim recorded between ticks switches the row to its finished look and ends the ticks.
        if (dbData.IsClaim)
        {
            RemoveEventHandler();
            FinishHandler();
			return;
        }
        var config = ConfigManager.inst.DB_Achievement.GetData(achievementid);
        stars.SetCount(dbData.CurrentStarCount, dbData.MaxStarCount);
        if (dbData != null)
        {
            rewardCount.text = config.ItemCount.ToString();
            var present = dbData.Present;
            if (present != null)
            {
                progressValue.value = present.GetProgressBarValue();
                progressContent.text = present.GetProgressContent();
                // The claim button is visible exactly while the presenter reports the goal as met.
                NGUITools.SetActive(claim.gameObject, present.IsFinish);
                if(present.IsFinish)
                {
                    present.Refresh();
                    // Re-lays out the parent grid on every tick while finished, so the row's
                    // parent must carry a UIGrid.
                    this.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();
                }
            }
        }
    }
}
