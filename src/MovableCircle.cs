using System;
using UnityEngine;

/// <summary>
/// The circle the building move mode puts on a building or a free plot: marked as a possible
/// choice or as the chosen building. A tap reports the building or plot it sits on.
/// </summary>
public class MovableCircle : MonoBehaviour
{
	public enum CircleState
	{
		Candidate,
		Selected
	}

	public GameObject candidateMark;
	public GameObject selectedMark;

	public event Action<GameObject> onCircleClicked;

	public CircleState State { get; private set; }

	public void SetState(CircleState state)
	{
		State = state;
		// Named after the building or plot it is put on (movablecircle_barracks, movablecircle_Plot_8).
		if (transform.parent != null && transform.parent.parent != null)
			name = "movablecircle_" + transform.parent.parent.name;
		candidateMark.SetActive(state == CircleState.Candidate);
		selectedMark.SetActive(state == CircleState.Selected);
	}

	/// <summary>NGUI sends the tap here.</summary>
	public void OnClick()
	{
		if (onCircleClicked == null)
		{
			return;
		}
		BuildingController building = GetComponentInParent<BuildingController>();
		if (building != null)
		{
			onCircleClicked(building.gameObject);
			return;
		}
		CityPlotController plot = GetComponentInParent<CityPlotController>();
		if (plot != null)
		{
			onCircleClicked(plot.gameObject);
		}
	}
}
