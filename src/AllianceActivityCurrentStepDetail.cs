/*
 * Fills the current-stage tab once, with the progress slider, the current round score, one label
 * per target score and the reward list that it hands to the container.
 */
using UnityEngine;

public class AllianceActivityCurrentStepDetail : MonoBehaviour
{
	public UILabel title;
	public UISlider progressSlider;
	public UILabel[] scores;
	public UILabel currentScore;

	public AllianceActivityRewardContainer containter;

	ActivityBaseData data;
	bool init;

	public void Clear()
	{
		containter.Clear ();
	}

	/// <summary>
	/// After the first call the init flag turns later calls into no-ops. The data must be a
	/// RoundActivityData with at least as many target scores as there are score labels.
	/// </summary>
	public void UpdateUI(ActivityBaseData data)
	{
		if (init)
			return;

		var round = data as  RoundActivityData;
		progressSlider.value = round.ProgressValue;
		currentScore.text = round.CurrentRoundScore.ToString ();
		for (var i = 0; i < scores.Length; i++) 
		{
			scores[i].text = round.CurrentRoundTargetScores[i].ToString();
		}
		containter.Refresh (data);
		init = true;
	}
		

	public void OnViewPlayerScore()
	{

	}

	public void OnHowToGetPoints()
	{
	}
}
