/*
 * Shows a round-based timed event in three tabs: current-step rewards and requirements, stage
 * ranking, and overall ranking. OnShow takes the RoundActivityData from the Parameter, looks up
 * the sub-event, main event and current-step reward configs, fills the titles and tab labels, and
 * shows the tab whose toggle is active. While shown, it listens for a new round or the end of the
 * event and returns to the previous dialog when either happens. OnHide stops listening.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UI;

public class ActivityDetailDlg : UI.Dialog 
{

	public class Parameter : DialogParameter
	{
		public RoundActivityData data;
	}

	public GameObject tab1;
	public GameObject tab2;
	public GameObject tab3;
	public ActivityStepReward stepReward;
	public ActivityStepRequire stepRequire;
	public ActivityStageRank stageRank;
	public ActivityTotalRank totalRank;
	public UILabel titalLabel;
	public UILabel subTitleLabel;
	public List<UILabel> tabLabels;
	private ActivityMainInfo mainInfo;
	private ActivityRewardInfo rewardInfo;
	private RoundActivityData data;
	public override void OnShow (UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		// Requires this Parameter type; with any other type p is null and the next line throws.
		Parameter p = orgParam as Parameter;
		data = p.data;
		ActivityMainSubInfo mainsubinfo = ConfigManager.inst.DB_ActivityMainSub.GetData(data.CurrentRound.ActivitySubConfigID);
		mainInfo = ConfigManager.inst.DB_ActivityMain.GetData (mainsubinfo.ActivityMainID);
		// The step reward depends on both the sub-event and the player's stronghold level.
		rewardInfo = ConfigManager.inst.DB_ActivityReward.GetCurrentStepReward (data.CurrentRound.ActivitySubConfigID, data.StrongholdLevel);
		UpdateUI ();
		AddEventHandler ();
	}

	private void AddEventHandler()
	{
		ActivityManager.Intance.OnTimeLimitActivityStartNewRound += StartNewRound;
		ActivityManager.Intance.OnTimeLimitActivityFinish += OnFinish;
	}

	void OnFinish()
	{
		UI.UIManager.inst.BackToPreDlg (null);
	}

	void StartNewRound ()
	{
		UI.UIManager.inst.BackToPreDlg (null);
	}

	private void RemoveEventHandler()
	{
		ActivityManager.Intance.OnTimeLimitActivityStartNewRound -= StartNewRound;
		ActivityManager.Intance.OnTimeLimitActivityFinish -= OnFinish;
	}

	public override void OnHide (UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
		RemoveEventHandler ();
	}

	void UpdateUI ()
	{
		ConfigLables ();
		SwitchType ();
	}

	void ConfigLables ()
	{
		titalLabel.text = Utils.XLAT ("event_center_name");
		Dictionary<string, string> dic = new Dictionary<string, string> ();
		// Placeholder "1" holds the round index over the total rounds, so round 2 of 5 gives
		// "2/5".
		dic.Add ("1", data.CurrentRound.index.ToString () + "/" + data.TotalRounds);
		ActivityMainSubInfo mainSubInfo = ConfigManager.inst.DB_ActivityMainSub.GetData (data.CurrentRound.ActivitySubConfigID);
		subTitleLabel.text = ScriptLocalization.GetWithPara ("event_stage_num", dic, true);
		subTitleLabel.text += " " + mainSubInfo.LocName;

		// Entries are filled in pairs with the same text (0–1 points, 2–3 stage rank, 4–5 overall
		// rank), so tabLabels needs at least six labels.
		string pre1=Utils.XLAT ("event_my_points") + " " + data.CurrentRoundScore;
		tabLabels [1].text = pre1;
		tabLabels [0].text = pre1;

		// A rank of zero or below is shown as "~".
		string pre2 = Utils.XLAT ("event_stage_rankings_name") + " " + (data.CurrentRoundRank> 0 ? data.CurrentRoundRank.ToString () : "~");
		tabLabels [3].text = pre2;
		tabLabels [2].text = pre2;

		string pre3 = Utils.XLAT("event_overall_ranking_name") + " " + (data.ActivityRank> 0 ? data.ActivityRank.ToString() : "~");
		tabLabels [5].text = pre3;
		tabLabels [4].text = pre3;
	}

    /// <summary>
    /// Both history buttons open the same popup; isStepRank is true here for the stage ranking and
    /// false in the other handler.
    /// </summary>
    public void OnViewRankHistoryBtClick()
    {
        var s = new TimeLimitActivityRankPopup.Parameter();
        s.isStepRank = true;
        s.data = data;
        UI.UIManager.inst.OpenPopup("Activity/ActivityRankPopup", s);
    }

    public void OnTotalRankHistoryBtClick()
    {
        var s = new TimeLimitActivityRankPopup.Parameter();
        s.isStepRank = false;
        s.data = data;
        UI.UIManager.inst.OpenPopup("Activity/ActivityRankPopup", s);
    }

    public void SwitchType ()
	{
		tab1.SetActive (false);
		tab2.SetActive (false);
		tab3.SetActive (false);
		// Reads the active toggle of NGUI group 5 and matches it by GameObject name; if no toggle
		// is active or the name is not Tab_0, Tab_1 or Tab_2, all three tabs stay hidden.
		UIToggle toggle = UIToggle.GetActiveToggle (5);
		if (toggle != null) {
			switch (toggle.name) {
			case "Tab_0":
				tab1.SetActive (true);
				stepReward.UpdateUI (data);
				stepRequire.UpdatUI (mainInfo.internalId);
				break;
			case "Tab_1":
				tab2.SetActive (true);
				stageRank.UpdateUI (data);
				break;
			case "Tab_2":
				tab3.SetActive (true);
				totalRank.UpdateUI (data);
				break;
			}
		}
	}
}
