/*
 * Shows one active dragon knight talent as a small icon with a timer label, and redraws it every
 * second while the object is enabled. Setup stores the talent-active id in Data, whose setter also
 * looks up the matching config row. It then calls FreshSlot and loads the icon image. FreshSlot
 * checks the player's dragon knight data: a talent with a running job shows the job's remaining
 * time, a talent whose ActiveTime is still ahead of server time shows a cooldown, and a talent
 * that is missing from either store is greyed and not clickable. A click passes the talent-active
 * id to onSkillClick.
 */
using DB;
using NextLevelDungeon;
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIEventTrigger))]
[RequireComponent(typeof(UIDragScrollView))]
public class DragonKnightTalentMiniSlot : MonoBehaviour
{
    private class Data
    {
        private long _talentActiveId;

        public long TalentActiveId
        {
            get
            {
                return _talentActiveId;
            }
            set
            {
                _talentActiveId = value;
                // Setting the id also re-reads the config row, so TalentActiveInfo always matches
                // TalentActiveId; Setup and FreshSlot both take talentId from it.
                TalentActiveInfo = ConfigManager.inst.DB_DragonKnightTalentActive.GetItem(_talentActiveId);
            }
        }

        public DragonKnightTalentActiveInfo TalentActiveInfo { get; private set; }
    }

    public Action<long> onSkillClick;

    [UnityEngine.SerializeField]
    private Panel panel;
    private Data _data = new Data();

    public void OnEnable()
    {
        // Removing the handler before adding it keeps it from being registered twice if OnEnable
        // runs again without a matching OnDisable.
        Oscillator.Instance.secondEvent -= OnSecond;
        Oscillator.Instance.secondEvent += OnSecond;
    }

    public void OnDisable()
    {
        // The handler is only removed when Oscillator reports that it is available; OnEnable does
        // no such check.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
    }

    public void Setup(long talentInternalId)
    {
        _data.TalentActiveId = talentInternalId;
        // FreshSlot runs before the icon load, and the icon is only loaded when the talent config
        // row is found.
        FreshSlot();
        var activeInfo = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(_data.TalentActiveInfo.talentId);
        if (activeInfo != null)
        {
            BuilderFactory.Instance.HandyBuild(panel.icon, activeInfo.imagePath, (success, obj, param) => { }, true);
        }
    }

    public void FreshSlot()
    {
        // Data starts with id 0 until Setup runs, so the per-second refresh does nothing for a
        // slot that was never set up.
        if (_data.TalentActiveId != 0)
        {
            var data = DBManager.inst.DB_DragonKnight.GetDragonKnightData();
            if (data != null)
            {
                var talent = data.activeTalents.GetTalent(_data.TalentActiveInfo.talentId);
                var talIni = DBManager.inst.DB_DragonKnightTalent.Get(_data.TalentActiveInfo.talentId);
                // The slot is usable only when both the player's active-talent record and the
                // talent DB entry exist; otherwise the else branch greys it and blocks clicks.
                if (talent != null && talIni != null)
                {
                    panel.eventTriggle.enabled = true;
                    GreyUtility.Normal(panel.icon.gameObject);
                    if (talent != null)
                    {
                        // A nonzero JobId means the talent's effect is running, so the remaining
                        // job time is shown and the cooldown label is hidden.
                        if (talent.JobId != 0)
                        {
                            panel.activeTime.gameObject.SetActive(true);
                            panel.cdTime.gameObject.SetActive(false);
                            var job = JobManager.Instance.GetJob(talent.JobId);
                            panel.activeTime.text = Utils.FormatTime(job.LeftTime());
                        }
                        else
                        {
                            panel.activeTime.gameObject.SetActive(false);
                            // Cooldown is ActiveTime minus server time; for example, ActiveTime
                            // 1000 and server time 940 show FormatTime(60), and the label hides
                            // once server time reaches 1000.
                            if (talent.ActiveTime > NetServerTime.inst.ServerTimestamp)
                            {
                                panel.cdTime.gameObject.SetActive(true);
                                panel.cdTime.text = Utils.FormatTime(talent.ActiveTime - NetServerTime.inst.ServerTimestamp);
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
                // The timer background is shown only when at least one of the two labels is
                // visible.
                panel.timerBackground.gameObject.SetActive(panel.activeTime.gameObject.activeSelf || panel.cdTime.gameObject.activeSelf);
            }
        }
    }

    public void OnSkillClick()
    {
        if (onSkillClick != null)
        {
            onSkillClick(this._data.TalentActiveId);
        }
    }

    public void OnSecond(int serverTime)
    {
        FreshSlot();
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

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset; it binds the panel
    /// fields by child path under TimerPanel.
    /// </summary>
    public void Reset()
    {
        var obj = transform.Find("TimerPanel/Icon").gameObject;
        panel.icon = obj.GetComponent<UITexture>();

        obj = transform.Find("TimerPanel/TimeBg").gameObject;
        panel.timerBackground = obj.transform;

        obj = transform.Find("TimerPanel/ActiveTime").gameObject;
        panel.activeTime = obj.GetComponent<UILabel>();

        obj = transform.Find("TimerPanel/CoolDownTime").gameObject;
        panel.cdTime = obj.GetComponent<UILabel>();

        panel.eventTriggle = GetComponent<UIEventTrigger>();
    }
}
