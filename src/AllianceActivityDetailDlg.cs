/*
 * Dialog for one round-based alliance activity, with three tabs for current-stage rewards, stage
 * ranking and overall ranking. OnShow takes the RoundActivityData from its Parameter and
 * subscribes to ActivityManager's new-round and finish events and to the tab bar. It then fills
 * the header labels and selects tab 0. A new round or the end of the activity sends the user back
 * to the previous dialog, and OnHide removes the same handlers. Buttons open the rank,
 * participation and requirement popups, passing the same data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;
using UI;

public class AllianceActivityDetailDlg : Dialog
{

	public class Parameter : Dialog.DialogParameter
	{
		public RoundActivityData data;
	}

	public GameObject tab1;
	public GameObject tab2;
	public GameObject tab3;
	public AllianceActivityCurrentStepDetail stepReward;
	public ActivityStageRank stageRank;
	public ActivityTotalRank totalRank;

	public UILabel titalLabel;
	public UILabel subTitleLabel;
	public List<UILabel> tabLabels;

	ActivityMainInfo mainInfo;
	ActivityRewardInfo rewardInfo;
	RoundActivityData data;

	public UIButtonBar bar;
	/// <summary>
	/// The parameter must be a Parameter, and data is stored before any handler is attached or any
	/// label is filled, since all of them read it.
	/// </summary>
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter param = orgParam as Parameter;
		data = param.data;
		AddEventHandler ();
		UpdateUI ();
	}
		
	/// <summary>
	/// These subscriptions are undone one for one in RemoveEventHandler. A handler added here but
	/// not removed there would keep ActivityManager calling this dialog after it is hidden.
	/// </summary>
	void AddEventHandler()
	{
		ActivityManager.Intance.OnTimeLimitActivityStartNewRound += StartNewRound;
		ActivityManager.Intance.OnTimeLimitActivityFinish += OnFinish;
		bar.OnSelectedHandler = SwitchType;
	}

	void OnFinish()
	{
		UIManager.inst.BackToPreDlg();
	}

	/// <summary>
	/// A new round would leave the shown round number, scores and ranks stale, so the dialog closes
	/// instead of refreshing.
	/// </summary>
	void StartNewRound()
	{
		UIManager.inst.BackToPreDlg();
	}

	void RemoveEventHandler()
	{
		ActivityManager.Intance.OnTimeLimitActivityStartNewRound -= StartNewRound;
		ActivityManager.Intance.OnTimeLimitActivityFinish -= OnFinish;
		bar.OnSelectedHandler -= SwitchType;
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);	
		RemoveEventHandler ();
	}
		
	void UpdateUI () 
	{
		ConfigLables ();
		bar.SelectedIndex = 0;
	}

	/// <summary>
	/// Parameter "1" of the stage text is "current/total", so round index 2 of 5 reads "2/5",
	/// followed by the sub config's localized name. Tab labels 0-1, 2-3 and 4-5 each share one
	/// text. A rank of 0 or below shows "~".
	/// </summary>
	void ConfigLables()
	{
		titalLabel.text = Utils.XLAT ("event_alliance_name");
		var dict = new Dictionary<string,string>();
		dict.Add ("1", data.CurrentRound.index.ToString() + "/" + data.TotalRounds);
		var subConfig = ConfigManager.inst.DB_AllianceActivityMainSub.GetData (data.CurrentRound.ActivitySubConfigID);

		subTitleLabel.text = ScriptLocalization.GetWithPara ("event_stage_num", dict, true);
		subTitleLabel.text += " " + subConfig.LocName;

		tabLabels[0].text = tabLabels[1].text = Utils.XLAT("event_alliance_points") + " " + Utils.FormatShortThousandsLong(data.CurrentRoundScore);
		tabLabels[2].text = tabLabels[3].text = Utils.XLAT("event_stage_rankings_name") + " " 
			+ (data.CurrentRoundRank > 0 ? data.CurrentRoundRank.ToString() : "~");
		tabLabels[4].text = tabLabels[5].text = Utils.XLAT("event_overall_ranking_name") + " " 
			+ (data.ActivityRank > 0 ? data.ActivityRank.ToString() : "~");
	}

	/// <summary>
	/// The step-rank and total-rank buttons open the same popup and differ only in isStepRank.
	/// </summary>
	public void OnViewRankHistoryBtClick()
	{
		var param = new TimeLimitActivityRankPopup.Parameter ();
		param.isStepRank = true;
		param.data = data;
		UIManager.inst.OpenPopup ("Activity/ActivityRankPopup", param);
	}

	public void OnTotalRankHistoryBtClick()
	{
		var param = new TimeLimitActivityRankPopup.Parameter ();
		param.isStepRank = false;
		param.data = data;
		UIManager.inst.OpenPopup ("Activity/ActivityRankPopup", param);	
	}

	public void OnViewPlayerScore()
	{
		UIManager.inst.OpenPopup ("Activity/AllianceEventParticipationPopup");
	}

	public void OnViewRequirements()
	{
		var param = new AllianceActivityRequirementPopup.Parameter ();
		param.data = data;
		UIManager.inst.OpenPopup ("Activity/AllianceEventHowToPopup", param);
	}


	/// <summary>
	/// All three tabs are hidden first, so exactly one shows afterwards; an index outside 0-2
	/// leaves all of them hidden.
	/// </summary>
	public void SwitchType(int index = 0)
	{
		tab1.SetActive (false);
		tab2.SetActive (false);
		tab3.SetActive (false);
		switch (index)
		{
			case 0:
				tab1.SetActive (true);
				stepReward.UpdateUI(data);
				break;
			case 1:
				tab2.SetActive (true);
				stageRank.UpdateUI(data);
				break;
			case 2:
				tab3.SetActive (true);
				totalRank.UpdateUI(data);
				break;
		}
	}
}
