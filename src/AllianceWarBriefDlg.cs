/*
 * Shows the alliance war brief: a ranked list of alliances, the player's score, the current
 * kingdom and a countdown. OnOpen asks the server for "AC:getScoreRank", starts loading the user's
 * score rewards, and subscribes to the reward-claimed port and the once-a-second tick. OnClose
 * drops both subscriptions. The rank reply is decoded into _allianceWarRankData, and UpdateUI then
 * rebuilds every row from the hidden template. Reward callbacks only raise _rewardDirty, and
 * Update later recounts claimable rewards on the main loop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UI;
using I2.Loc;

public class AllianceWarBriefDlg : Dialog
{
    [SerializeField]
    private UIScrollView _scrollView;

    [SerializeField]
    private UITable _contentContainer;

    [SerializeField]
    private AllianceWarRankItem _allianceWarRankItemTemplate;

    [SerializeField]
    private UILabel _labelKingdom;

    [SerializeField]
    private UILabel _labelStatus;

    [SerializeField]
    private UILabel _labelMyScore;

    [SerializeField]
    private UIButton _buttonBackHome;

    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private UIViewport _viewport;

    [SerializeField]
    private GameObject _rewardTipGo;

    [SerializeField]
    private UILabel _rewardTipCount;

    /// <summary>
    /// Set by the reward-info load callback and by the claim event. Update clears it and recounts,
    /// so a burst of events triggers at most one recount per frame.
    /// </summary>
    private bool _rewardDirty = false;

    private AllianceWarRankData _allianceWarRankData = new AllianceWarRankData();
    private List<AllianceWarRankItem> _allRankItem = new List<AllianceWarRankItem>();

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        _viewport.sourceCamera = UIManager.inst.ui2DCamera;
        _camera.gameObject.SetActive(true);

        // The template stays hidden so only its clones appear in the table; CreateRankItem
        // activates each clone.
        _allianceWarRankItemTemplate.gameObject.SetActive(false);

        var param = new Hashtable();
        RequestManager.inst.SendRequest("AC:getScoreRank", param, OnAllianceRankLoaded, true);
        AllianceWarPayload.Instance.LoadUserScoreRewardInfo(() => { _rewardDirty = true; });

        MessageHub.inst.GetPortByAction("AC:gainScoreReward").AddEvent(OnRewardCliamed);

        // The first draw uses whatever rank data is held, which is empty on a fresh dialog. This
        // lets labels and status show before the reply arrives; OnAllianceRankLoaded draws again.
        UpdateUI();

        Oscillator.Instance.secondEvent += OnSecondTick;
    }

    public override void OnClose(UIControler.UIParameter orgParam = null)
    {
        base.OnClose(orgParam);

        Oscillator.Instance.secondEvent -= OnSecondTick;

        MessageHub.inst.GetPortByAction("AC:gainScoreReward").RemoveEvent(OnRewardCliamed);
    }

    /// <summary>
    /// On a failed request nothing is decoded, but the UI is still redrawn from the previous rank
    /// data.
    /// </summary>
    protected void OnAllianceRankLoaded(bool result, object data)
    {
        if(result)
        {
            _allianceWarRankData.Decode(data);
        }        

        UpdateUI();
    }

    protected AllianceWarRankItem CreateRankItem()
    {
        var go = NGUITools.AddChild(_contentContainer.gameObject, _allianceWarRankItemTemplate.gameObject);
        go.SetActive(true);
        var item = go.GetComponent<AllianceWarRankItem>();
        _allRankItem.Add(item);
        return item;
    }

    /// <summary>
    /// DestroyImmediate removes the rows right away, so the Reposition later in the same UpdateUI
    /// no longer lays them out. The null checks skip rows Unity has already destroyed.
    /// </summary>
    protected void DestroyAllRankItem()
    {
        foreach(var item in _allRankItem)
        {
            if(item && item.gameObject)
                GameObject.DestroyImmediate(item.gameObject);
        }
        _allRankItem.Clear();
    }

    protected void UpdateUI()
    {
        DestroyAllRankItem();

        string targetingAllianceName = string.Empty;

        foreach(var item in _allianceWarRankData.AllRankItemData)
        {
            var scriptItem = CreateRankItem();
            scriptItem.SetData(_allianceWarRankData, item, _contentContainer);

            // Rows for the player's home kingdom get no goto button; every other kingdom gets one.
            if (item.Kingdom != PlayerData.inst.userData.world_id)
            {
                scriptItem.SetGotoButtonEnabled(true);
            }
            else
            {
                scriptItem.SetGotoButtonEnabled(false);
            }

            // Only while the player is abroad does the alliance ruling the kingdom they stand in
            // become the target; if several rows match, the last one wins.
            if(PlayerData.inst.userData.IsForeigner && item.Kingdom == PlayerData.inst.userData.current_world_id)
            {
                targetingAllianceName = item.AllianceName;
            }
        }

        if (!string.IsNullOrEmpty(targetingAllianceName))
        {
            var para = new Dictionary<string, string>()
            {
                {"0", targetingAllianceName}
            };
            targetingAllianceName = ScriptLocalization.GetWithPara("toast_alliance_warfare_target_alliance", para, true);
        }

        _labelMyScore.text = ScriptLocalization.GetWithPara("toast_alliance_warfare_personal_score", new Dictionary<string, string>
            {
                {"0", _allianceWarRankData.Score.ToString() },
            }, true);

        //currect kingdom

        string kingdom = ScriptLocalization.GetWithPara("alliance_warfare_current_kingdom_name", new Dictionary<string, string>
            {
                {"0", "#" + PlayerData.inst.userData.current_world_id },
            }, true);

        // The localized target text is appended in NGUI colour markup, so it reads as "<kingdom
        // text>[ff0000ff](<target text>)[-]" and only the bracketed part shows in red.
        if (!String.IsNullOrEmpty(targetingAllianceName))
        {
            kingdom = string.Format("{0}[ff0000ff]({1})[-]", kingdom, targetingAllianceName);
        }
        _labelKingdom.text = kingdom;

        // Layout happens after all rows exist, and the scroll view is reset so the list starts at
        // the top.
        _contentContainer.Reposition();
        _scrollView.ResetPosition();

        UpdateStatus();
    }

    public void OnButtonGoBackHomeClicked()
    {
        // Only a player abroad can go back; at home a toast explains that they are already there.
        if (PlayerData.inst.userData.IsForeigner)
        {
            AllianceWarPayload.Instance.GotoBack();
            UIManager.inst.CloseDlg();
        }
        else
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("toast_alliance_warfare_return_inmotherland", true), null);
        }
    }

    public void OnButtonCloseClicked()
    {
        UIManager.inst.CloseDlg();
    }

    public void OnSecondTick(int delta)
    {
        UpdateStatus();
    }

    /// <summary>
    /// Before StartTime the label counts down to the start; from then on it counts down to the
    /// user's AcEndTime. For example, StartTime 1000 and server time 940 show a 60-second wait.
    /// </summary>
    protected void UpdateStatus()
    {
        var timestamp = NetServerTime.inst.ServerTimestamp;
        if(timestamp < _allianceWarRankData.StartTime)
        {
            var diff = _allianceWarRankData.StartTime - NetServerTime.inst.ServerTimestamp;

            _labelStatus.text = ScriptLocalization.GetWithPara("alliance_warfare_preparing_status", new Dictionary<string, string>()
                {
                    {"0", Utils.FormatTime(diff, true, true, true) }
                },true);
        }
        else
        {
            var diff = PlayerData.inst.userData.AcEndTime - NetServerTime.inst.ServerTimestamp;
            _labelStatus.text = ScriptLocalization.GetWithPara("alliance_warfare_opened_status", new Dictionary<string, string>()
                {
                    {"0", Utils.FormatTime(diff, true, true, true) }
                },true);
        }
    }

    public void OnScoreRewardClicked()
    {
        UIManager.inst.OpenPopup("AllianceWar/AllianceWarScoreRewardPopup", null);
    }

    private void OnRewardCliamed(object data)
    {
        _rewardDirty = true;
    }

    private void Update()
    {
        if(_rewardDirty)
        {
            _rewardDirty = false;
            OnUserScoreUpdate();
        }
    }

    /// <summary>
    /// Counts config rewards whose score requirement is met and whose ID is not in the claimed
    /// list. For example, score 500 with requirements 100, 300 and 800, where 100 is already
    /// claimed, gives a count of 1. The badge hides at 0, but the number is still written.
    /// </summary>
    private void OnUserScoreUpdate()
    {
        var userScore = AllianceWarPayload.Instance.UserScore;
        var configRewards = ConfigManager.inst.DB_AllianceWarScoreReward.RewardInfoList;
        int count = 0;
        var claimedRewards = AllianceWarPayload.Instance.CliamedRewardList;
        foreach (var reward in configRewards)
        {
            // A score equal to or above ScoreReq earns the reward.
            if (userScore >= reward.ScoreReq && !claimedRewards.Contains(reward.ID))
            {
                ++count;
            }            
        }

        _rewardTipGo.SetActive(count > 0);
        _rewardTipCount.text = count.ToString();
    }
}
