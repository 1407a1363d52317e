using UnityEngine;

/// <summary>
/// One troop kind of the march dialog: its portrait, name and the count the city holds, and the
/// picker that sets how many of them march (0 to all).
/// </summary>
public class MarchAllocTroopItem : MonoBehaviour
{
	public AllianceRallyTroopItem troop;
	public StandardProgressBar picker;

	public Unit_StatisticsInfo Unit { get; private set; }

	public long Available { get; private set; }

	public long Count
	{
		get { return picker.CurrentCount; }
	}

	public void SetTroop(Unit_StatisticsInfo unit, long available)
	{
		Unit = unit;
		Available = available;
		troop.SetTroopInfo(unit, (int)available);
		picker.Init(0, available);
	}

	/// <summary>
	/// Picks count of the troops, as moving the slider there does.
	/// </summary>
	public void SetCount(long count)
	{
		picker.slider.value = Available > 0 ? (float)count / Available : 0f;
		picker.OnSliderChange();
	}
}
