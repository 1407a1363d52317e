/*
 * Shows the detail popup for one active talent skill and lets the player use it. Open stores the
 * skill's active id, loads its icon and calls FreshPanel. FreshPanel redraws the title,
 * description, lock state, timers and button from the hero's skill data, and OnSecond repeats it
 * every second while the object is enabled. The action button either sends a play-skill request
 * and passes the returned rewards to the collection animation, or, when the skill can't be used in
 * the hero's current group, opens the talent tree on that skill's tree and hides the mini dialog.
 * Close releases the icon texture that Open loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using I2.Loc;
using System;
using Pathfinding.Serialization.JsonFx;

public class TalentMiniDetailDlg : MonoBehaviour
{
    /// <summary>
    /// Pairs the selected active id with its config row. The setter looks the row up on every
    /// assignment, so skillInfo always matches skillActiveId. An id of 0 means nothing has been
    /// opened yet.
    /// </summary>
    protected class Data
    {
        long _skillInteralId;
        public long skillActiveId
        {
            set
            {
                _skillInteralId = value;
                skillInfo = ConfigManager.inst.DB_HeroTalentActive.GetItem(_skillInteralId);
            }
            get { return _skillInteralId; }
        }
        public HeroTalentActiveInfo skillInfo { get; private set; }
    }

    [Serializable]
    protected class Panel
    {
        public UITexture icon;
        public Transform lockIcon;
        public UILabel title;
        public UILabel noSkillWarning;
        public UILabel skillActive;
        public UILabel skillCoolDown;
        public UILabel skilLDes;
        public UILabel activeSkillText;
        public UIButton BT_close;
        public UIButton BT_activeSkill;
    }

    Data _data = new Data();

    [SerializeField]
    Panel panel;

    /// <summary>
    /// Subscribing here means the per-second refresh runs exactly while the popup's object is
    /// active. Open activates the object before setting the id, and FreshPanel skips id 0, so ticks
    /// that arrive before the id is set change nothing.
    /// </summary>
    public void OnEnable()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }
    public void OnDisable()
    {
        // Checked first so that disabling does not go through Oscillator.Instance when IsAvailable
        // reports it gone.
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecond;
    }

    /// <summary>
    /// Rebuilds the whole panel from current hero data on each call, so repeated calls from the
    /// one-second tick only redraw the current state. It does nothing before an id is set or while
    /// hero data is missing.
    /// </summary>
    public void FreshPanel()
    {
        if (_data.skillActiveId != 0)
        {
            DB.HeroData data = PlayerData.inst.heroData;
            if (data != null)
            {
                DB.HeroSkills.Skill skill = data.skills.GetSkill(_data.skillInfo.skillId);
                DB.TalentData talentData = DB.DBManager.inst.DB_Talent.Get(_data.skillInfo.skillId);

                PlayerTalentInfo talentInfo = ConfigManager.inst.DB_PlayerTalent.GetPlayerTalentInfo(_data.skillInfo.skillId);

                if(talentInfo != null)
                {
                    panel.title.text = talentInfo.Loc_name;

                    // Placeholders for the localized description: active duration in minutes, the
                    // active value, and cooldown in hours.
                    Dictionary<string, string> para = new Dictionary<string, string>();
                    para.Add("active_time", talentInfo.ActiveTimeInMinutes.ToString());
                    para.Add("active_value", talentInfo.activeValue);
                    para.Add("cd_time", talentInfo.CdTimeInHour.ToString());

                    // Only the first benefit value is used. Its magnitude becomes a percent cut to
                    // one decimal: 0.1234 gives 123.4, cast to 123, divided by 10 gives "12.3%".
                    if(talentInfo.benefit != null && talentInfo.benefit.benefits != null && talentInfo.benefit.benefits.Count > 0)
                    {
                        var v = talentInfo.benefit.benefits.Values.GetEnumerator();
                        while(v.MoveNext())
                        {
                            para.Add("benefit_value_1", string.Format("{0}%", (int)(Mathf.Abs(v.Current) * 1000) / 10f));
                            break;
                        }
                    }

                    panel.skilLDes.text = ScriptLocalization.GetWithPara(talentInfo.description, para, true);
                }

                // Enabled by default. The branches below turn it off only while the skill is
                // running or cooling down, so a locked skill keeps a clickable button that leads
                // to the talent tree.
                panel.BT_activeSkill.isEnabled = true;
                // The label says "go to" when the talent is missing or outside the hero's current
                // skill group, which matches the tree-jump branch of OnActiveButtonClick.
                if (talentData == null || !talentData.InCurrentGroup(PlayerData.inst.heroData.skillGroupId))
                {
                    panel.activeSkillText.text = Utils.XLAT("talent_active_skill_go_to_button");
                }
                else
                { 
                    panel.activeSkillText.text = Utils.XLAT("talent_active_skill_activate_button");
                }

                //Skill unlocked state
                if (skill != null && talentData != null && talentData.InCurrentGroup(PlayerData.inst.heroData.skillGroupId))
                {
                    panel.lockIcon.gameObject.SetActive(false);
                    panel.noSkillWarning.gameObject.SetActive(false);

                    panel.BT_activeSkill.isEnabled = talentData.InCurrentGroup(PlayerData.inst.heroData.skillGroupId);

                    //skill ready or not
                    if (skill != null)
                    {
                        // A non-zero job id means the skill is running: the active label shows the
                        // job's remaining time and the button stays off.
                        if (skill.jobId != 0)
                        {
                            panel.skillActive.gameObject.SetActive(true);
                            panel.skillCoolDown.gameObject.SetActive(false);

                            JobHandle job = JobManager.Instance.GetJob(skill.jobId);

                            panel.skillActive.text = Utils.FormatTime(job.LeftTime(), false, false, true);
                            panel.BT_activeSkill.isEnabled = false;
                        }
                        else
                        {
                            panel.skillActive.gameObject.SetActive(false);

                            // An activeTime later than server time means cooldown. For example,
                            // activeTime 1000 and server time 940 shows 60 seconds left and keeps
                            // the button off.
                            if (skill.activeTime > NetServerTime.inst.ServerTimestamp)
                            {
                                panel.skillCoolDown.gameObject.SetActive(true);
                                panel.skillCoolDown.text = Utils.FormatTime(skill.activeTime- NetServerTime.inst.ServerTimestamp, false, false, true);
                                panel.BT_activeSkill.isEnabled = false;
                            }
                            else
                            {
                                panel.skillCoolDown.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        panel.noSkillWarning.gameObject.SetActive(true);
                        panel.skillActive.gameObject.SetActive(false);
                        panel.skillCoolDown.gameObject.SetActive(false);
                    }

                    GreyUtility.Normal(panel.icon.gameObject);
                }
                else
                {
                    // The skill is locked or outside the current group: the lock icon and warning
                    // are shown, the timers are hidden and the icon is greyed.
                    panel.lockIcon.gameObject.SetActive(true);
                    panel.noSkillWarning.gameObject.SetActive(true);
                    panel.skillActive.gameObject.SetActive(false);
                    panel.skillCoolDown.gameObject.SetActive(false);

                    GreyUtility.Grey(panel.icon.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Activates the object first so OnEnable hooks the tick, then sets the id. Setting the id also
    /// loads skillInfo, which the icon lookup and FreshPanel need.
    /// </summary>
    public void Open(long skillActiveId)
    {
        gameObject.SetActive(true);
        _data.skillActiveId = skillActiveId;

        PlayerTalentInfo talentInfo = ConfigManager.inst.DB_PlayerTalent.GetPlayerTalentInfo(_data.skillInfo.skillId);

        if(talentInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(panel.icon, talentInfo.imagePath, null, true);
        }

        FreshPanel();
    }

    public void Close()
    {
        // Releases the texture built in Open before hiding, so each Open and Close pair loads and
        // frees the icon once.
        BuilderFactory.Instance.Release(panel.icon);
        gameObject.SetActive(false);
    }

    public void OnSecond(int serverTime)
    {
        FreshPanel();
    }

    /// <summary>
    /// Uses the same unlocked test as FreshPanel to choose between playing the skill and jumping to
    /// the talent tree.
    /// </summary>
    public void OnActiveButtonClick()
    {
        DB.HeroSkills.Skill skill = PlayerData.inst.heroData.skills.GetSkill(_data.skillInfo.skillId);
        DB.TalentData talentData = DB.DBManager.inst.DB_Talent.Get(_data.skillInfo.skillId);
        if (skill != null && talentData != null && talentData.InCurrentGroup(PlayerData.inst.heroData.skillGroupId))
        {
            RequestManager.inst.SendRequest("Hero:playSkill", Utils.Hash("uid", PlayerData.inst.uid, "skill_id", _data.skillInfo.skillId),
                (_ret, _orgData) => {
                    // Rewards are read only when the response is a Hashtable with a non-empty
                    // skill_data table.
                    var data = _orgData as Hashtable;
                    if (data != null && data.ContainsKey("skill_data"))
                    {
                        var skilldata = data["skill_data"] as Hashtable;
                        if (skilldata != null && skilldata.Count > 0)
                        {
                            // The raw response is turned back into JSON and read as ResData, which
                            // gives skill_data as typed string-to-int entries.
                            string orginalData = Utils.Object2Json(_orgData);
                            ResData talent = JsonReader.Deserialize<ResData>(orginalData);
                            if (talent != null && talent.skill_data != null)
                            {
                                // Cleared first so rewards from an earlier collection are not
                                // replayed. Each entry is then converted and queued, and
                                // CollectResource plays them together.
                                RewardsCollectionAnimator.Instance.Clear();

                                foreach (var tmpData in talent.skill_data)
                                {
                                    ResRewardsInfo.Data resData = RewardsCollectionAnimator.Instance.GetRRID(tmpData);
                                    RewardsCollectionAnimator.Instance.Ress.Add(resData);
                                }
                                RewardsCollectionAnimator.Instance.CollectResource();
                            }
                        }
                    }
                }, true);
        }
        else
        {
            PlayerTalentInfo talentInfo = ConfigManager.inst.DB_PlayerTalent.GetPlayerTalentInfo(_data.skillInfo.skillId);
            TalentTreeInfo treeInfo = ConfigManager.inst.DB_TalentTree.GetTalentTreeInfo(talentInfo.talentTreeInternalId);
            // Tree numbers start at 1 while the dialog index starts at 0, so tree 2 opens index 1.
            UIManager.inst.OpenDlg("Talent/TalentTreeDlg", new TalentTreeDlg.Parameter() { index = treeInfo.tree - 1 }, true);
            UIManager.inst.publicHUD.talentMiniDlg.Hide();
        }
    }

    public void OnCloseButtonClick()
    {
        Close();
    }

    /// <summary>
    /// The shape JsonFx fills from the play-skill response: each skill_data key maps to an integer
    /// amount.
    /// </summary>
    public class ResData
    {
        public Dictionary<string, int> skill_data;
    }
    
    /// <summary>
    /// Binds the panel fields to child objects by fixed paths. If a child is missing, Find returns
    /// null and the following .gameObject throws. TalentMiniDlg.Reset also calls this.
    /// </summary>
    public void Reset()
    {
        GameObject tGo = transform.Find("Dialog_Small_S/Title_Label").gameObject;
        panel.title = tGo.GetComponent<UILabel>();
        tGo = transform.Find("icon/SkillTexture").gameObject;
        panel.icon = tGo.GetComponent<UITexture>();
        tGo = transform.Find("icon/LockIcon").gameObject;
        panel.lockIcon = tGo.transform;
        tGo = transform.Find("NoSkillWarning").gameObject;
        panel.noSkillWarning = tGo.GetComponent<UILabel>();
        tGo = transform.Find("SkillActiving").gameObject;
        panel.skillActive = tGo.GetComponent<UILabel>();
        tGo = transform.Find("SkillCoolDown").gameObject;
        panel.skillCoolDown = tGo.GetComponent<UILabel>();
        tGo = transform.Find("SkillDiscription").gameObject;
        panel.skilLDes = tGo.GetComponent<UILabel>();
        tGo = transform.Find("Btn_Close").gameObject;
        panel.BT_close = tGo.GetComponent<UIButton>();
        tGo = transform.Find("Btn_Active").gameObject;
        panel.BT_activeSkill = tGo.GetComponent<UIButton>();
        tGo = transform.Find("Btn_Active/Label").gameObject;
        panel.activeSkillText = tGo.GetComponent<UILabel>();
    }
}
