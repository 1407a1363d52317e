/*
 * Shows an alliance building's info rows and optional countdown. SeedData stores an InfoData and
 * at once pushes its content strings to the icon group. When showtime is set it also shows the
 * remaining seconds as formatted time. Clear detaches the per-second listener, and the time text
 * otherwise changes only when SeedData is called again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllianceBuildingConstructInfo : MonoBehaviour
{
	public Icon defaultGroup;
	public GameObject timeGroup;
	public UILabel remainTime;

	public class InfoData
	{
		public bool showtime = false;
		public long remaintime = 0; //sec
		public List<string> content = new List<string>();

		public bool updateTime = true;
	}

	private bool hasInited = false;

	InfoData data;
	public void SeedData(InfoData infodata)
	{
		data = infodata;

		UpdateData();
	}

	/// <summary>
	/// Both timer widgets are optional. If either is unassigned the countdown is skipped, but the
	/// content rows are still shown.
	/// </summary>
	void UpdateData()
	{
		if (timeGroup != null && remainTime != null)
		{
			if (data.showtime)
			{
				timeGroup.SetActive (true);
				remainTime.text = Utils.FormatTime (data.remaintime, true, false, true);
			}
			else
			{
				timeGroup.SetActive(false);
			}
		}

		defaultGroup.SetData (null, data.content.ToArray());
	}

	void UpdateRemainTime()
	{
	}

	public void Clear()
	{
		RemoveEventHandler ();
	}

	#region Listener
	void AddEventHandler()
	{
		hasInited = true;
		Oscillator.Instance.secondEvent += Process;
	}

	void Process(int time)
	{
		if (data != null && data.updateTime)
		{
			UpdateRemainTime();
		}
	}

	/// <summary>
	/// Runs from Clear, so the owning dialog's close path also detaches this tick. The availability
	/// check skips unsubscribing when the oscillator is not available.
	/// </summary>
	void RemoveEventHandler()
	{
		hasInited = false; 
		if (Oscillator.IsAvailable)
		{
			Oscillator.Instance.secondEvent -= Process;
		}
	}
	#endregion
}
