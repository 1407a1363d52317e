/*
 * Shows one stage's requirement text in red with the normal marker while the score is below
 * target, and in green with the achieved marker once it reaches the target.
 */
using UnityEngine;

public class AllianceActivityStepStatus : MonoBehaviour
{
	public UILabel score;
	public GameObject normal;
	public GameObject achieved;

	/// <summary>
	/// A score equal to the target counts as achieved, so target 1000 and score 1000 shows green.
	/// </summary>
	public void SetData(int targetScore, long currentScore, string content)
	{
		score.text = content;
		Color red = Color.red;
		Color green = Color.green;

		if (currentScore < targetScore)
		{
			score.color = red;
			NGUITools.SetActive (normal, true);
			NGUITools.SetActive (achieved, false);
		} else
		{
			score.color = green;
			NGUITools.SetActive (normal, false);
			NGUITools.SetActive (achieved, true);
		}
	}
}
