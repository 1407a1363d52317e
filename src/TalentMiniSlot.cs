/*
 * One clickable slot in the mini list that shows an active skill's icon and its running or
 * cooldown timer. Setup stores the active id, refreshes the slot and loads the icon; while the
 * slot is enabled, the per-second tick calls FreshSlot again. A click reports the active id
 * through onSkillClick, which the list forwards to the detail popup.
 */
using DB;
using UnityEngine;
using System;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// FreshSlot turns the required UIEventTrigger on or off, so locked slots stop taking clicks. The
/// BoxCollider is what NGUI hits for input.
/// </summary>
[RequireComponent(typeof(UIEventTrigger))]
[RequireComponent(typeof(BoxCollider))]
public class TalentMiniSlot : MonoBehaviour
{
    /// <summary>
    /// Setting the id also looks up skillInfo. An id of 0 means the slot is unset, and FreshSlot
    /// skips it.
    /// </summary>
    private class Data
    {
        long _skillActiveId;
        public long skillActiveId
        {
            set
            {
                _skillActiveId = value;
                skillInfo = ConfigManager.inst.DB_HeroTalentActive.GetItem(_skillActiveId);
            }
            get { return _skillActiveId; }
        }
        public HeroTalentActiveInfo skillInfo { get; private set; }
    }

    [Serializable]
    protected class Panel
    {
        public UITexture icon;
        public Transform timerBackground;
        public UILabel activeTime;
        public UILabel cdTime;
        public UIEventTrigger eventTriggle;
    }

    Data _data = new Data();

    [SerializeField]
    Panel panel;

    /// <summary>
    /// Set by TalentMiniDlg.Init. It receives the active id, not the skill id.
    /// </summary>
    public Action<long> onSkillClick;

    public void OnEnable()
    {
        Oscillator.Instance.secondEvent += OnSecond;
    }
    public void OnDisable()
    {
        if (Oscillator.IsAvailable)
            Oscillator.Instance.secondEvent -= OnSecond;
    }

    /// <summary>
    /// FreshSlot needs skillInfo, so the id is set first. The icon is built on every Setup call.
    /// </summary>
    public void Setup(long skillInternalId)
    {
        _data.skillActiveId = skillInternalId;
        FreshSlot();

        PlayerTalentInfo talentInfo = ConfigManager.inst.DB_PlayerTalent.GetPlayerTalentInfo(_data.skillInfo.skillId);

        if(talentInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(panel.icon, talentInfo.imagePath, null, true);
        }
    }

    public void FreshSlot()
    {
        if (_data.skillActiveId != 0)
        {
            HeroData data = PlayerData.inst.heroData;
            if(data != null)
            {
                HeroSkills.Skill skill = data.skills.GetSkill(_data.skillInfo.skillId);
                DB.TalentData talentData = DBManager.inst.DB_Talent.Get(_data.skillInfo.skillId);

                // The slot is clickable and in colour only when the hero owns the skill and its
                // talent is in the current skill group.
                if (skill != null && talentData != null && talentData.InCurrentGroup(PlayerData.inst.heroData.skillGroupId))
                {
                    panel.eventTriggle.enabled = true;

                    GreyUtility.Normal(panel.icon.gameObject);

                    //skill ready or not
                    if (skill != null)
                    {
                        // A running job shows the remaining active time. Otherwise a future
                        // activeTime shows the cooldown left; for example, activeTime 500 and
                        // server time 440 gives 60 seconds.
                        if (skill.jobId != 0)
                        {
                            panel.activeTime.gameObject.SetActive(true);
                            panel.cdTime.gameObject.SetActive(false);

                            JobHandle job = JobManager.Instance.GetJob(skill.jobId);

                            panel.activeTime.text = Utils.FormatTime(job.LeftTime(), false, false, true);
                        }
                        else
                        {
                            panel.activeTime.gameObject.SetActive(false);

                            if (skill.activeTime > NetServerTime.inst.ServerTimestamp)
                            {
                                panel.cdTime.gameObject.SetActive(true);
                                panel.cdTime.text = Utils.FormatTime(skill.activeTime - NetServerTime.inst.ServerTimestamp, false, false, true);
                            }
                            else
                            {
                                panel.cdTime.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        panel.activeTime.gameObject.SetActive(false);
                        panel.cdTime.gameObject.SetActive(false);
                    }
                }
                else
                {
                    panel.eventTriggle.enabled = false;
                    panel.activeTime.gameObject.SetActive(false);
                    panel.cdTime.gameObject.SetActive(false);

                    GreyUtility.Grey(panel.icon.gameObject);
                }

                // The timer backdrop follows the labels and is shown only when one of them is
                // visible.
                panel.timerBackground.gameObject.SetActive(panel.activeTime.gameObject.activeSelf || panel.cdTime.gameObject.activeSelf);
            }
        }
    }

    public void OnSkillClick()
    {
        if (onSkillClick != null)
        {
            onSkillClick(_data.skillActiveId);
        }
    }

    public void OnSecond(int serverTime)
    {
        FreshSlot();
    }

    /// <summary>
    /// Binds the fields by child path under TimerPanel and takes the event trigger from this
    /// object. TalentMiniDlg.Reset calls it on the template.
    /// </summary>
    public void Reset()
    {
        GameObject tGo = transform.Find("TimerPanel/Icon").gameObject;
        panel.icon = tGo.GetComponent<UITexture>();
        tGo = transform.Find("TimerPanel/TimeBg").gameObject;
        panel.timerBackground = tGo.transform;
        tGo = transform.Find("TimerPanel/ActiveTime").gameObject;
        panel.activeTime = tGo.GetComponent<UILabel>();
        tGo = transform.Find("TimerPanel/CoolDownTime").gameObject;
        panel.cdTime = tGo.GetComponent<UILabel>();
        panel.eventTriggle = GetComponent<UIEventTrigger>();
    }
}
