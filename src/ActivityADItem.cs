/*
 * Shows an event banner icon and a countdown label that refreshes on every Oscillator second tick.
 * SetData feeds the icon and subscribes only when it receives a new data object; passing the same
 * object again just redraws the time. RefreshTime picks the text by event type. Alliance-boss
 * events use the portal time string, alliance-war events their own state message, and all other
 * events their remaining time, which stops ticking once it runs out. OnClickHandler opens the
 * event's detail view, and Clear releases the icon and the tick.
 */
using UnityEngine;
using System;
using I2.Loc;

public class ActivityADItem : MonoBehaviour 
{
	public UILabel timeLabel;
    public Icon icon;
    string pre;
    ActivityBaseUIData _basedata;
    public GameObject timeContent;
    private string timePre=string.Empty;

	public void SetData (ActivityBaseUIData basedata)
	{
        if (object.ReferenceEquals(basedata, _basedata))
        {
            _basedata = basedata;
            RefreshTime();
            return;
        }
        else
        {
            _basedata = basedata;
            // The time prefix is captured only when the data object changes.
            timePre = _basedata.TimePre;
        }
        icon.FeedData(_basedata.GetADIconData());
        RemoveEventHandler();
        AddEventHandler();
        RefreshTime();
    }
    private long GetRemainTime()
    {
        return _basedata.GetRemainTime();
    }
   private void RefreshTime()
    {
        if (!_basedata.ShowADTime)
        {
            NGUITools.SetActive(timeContent, false);
            timeLabel.text = string.Empty;
            return;
        }
        Color color = Color.green;
        // Green once the event has started, otherwise a fixed non-green color.
        if (!_basedata.IsStart())
        {
            color = new Color(253f / 255f, 137f / 255f, 0f / 255f);
        }
        NGUITools.SetActive(timeContent, true);
        long time = GetRemainTime();
        if (_basedata.Type == ActivityBaseUIData.ActivityType.AllianceBoss)
        {
            timeLabel.text = ActivityManager.Intance.GetPortalTimeStr();
        }
        else if(_basedata.Type==ActivityBaseUIData.ActivityType.AlianceWar)
        {
            AllianceWarActivityUIData aWarData = _basedata as AllianceWarActivityUIData;
            if (aWarData == null)
            {
                return;
            }
            var pre = aWarData.GetLocDescription();
            long rtime = aWarData.GetRemainTime();
            // A negative remaining time shows the message alone; otherwise the formatted time
            // fills placeholder "0".
            if (rtime < 0)
            {
                timeLabel.text = Utils.XLAT(pre);
            }
            else
            {
                var dic = new System.Collections.Generic.Dictionary<string, string>();
                dic.Add("0", Utils.FormatTime(rtime, true, true, true));
                timeLabel.text = ScriptLocalization.GetWithPara(pre, dic, true);

                if (aWarData.AllianceWarData.GetAllianceWarState() == AllianceWarActivityData.AllianceWarState.RegisterFail)
                {
                    color = new Color(253f / 255f, 137f / 255f, 0f / 255f);
                }
            }
        }
        else if (time > 0)
        {
            // Round events show GetTotalRemainTime instead of GetRemainTime.
            if (_basedata is RoundActivityUIData)
            {
                RoundActivityUIData roundData = _basedata as RoundActivityUIData;
                time = roundData.GetTotalRemainTime();
            }
            var dic = new System.Collections.Generic.Dictionary<string, string>();
            dic.Add("1", Utils.FormatTime(time, true, true, true));
            timeLabel.text = ScriptLocalization.GetWithPara(timePre, dic, true);
        }
        else
        {
            // At zero or below, the tick stops and the label keeps its last text; only SetData
            // with a different object subscribes again.
            RemoveEventHandler();
        }
        timeLabel.color = color;
    }

    public void OnClickHandler()
    {
        _basedata.DisplayActivityDetail();
    }
    private void AddEventHandler()
    {
        Oscillator.Instance.secondEvent += Process;
    }
    void Process(int time)
    {
        RefreshTime();
    }
    private void RemoveEventHandler()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= Process;
        }
    }
    public void Clear()
    {
        icon.Dispose();
        RemoveEventHandler();
    }
}
