/*
 * Shows one alliance's name, emblem and ore total as a list row. A static field keeps a single
 * highlighted row shared across every instance.
 */
using UnityEngine;

public class AllianceWarOreAllianceItem : MonoBehaviour
{
	public UILabel LabelName;
	public AllianceSymbol Symbol;
	public UILabel LabelAmount;
	public GameObject GoSelected;

	public AllianceWarRankItemData Data;

	/// <summary>
	/// Static, so one selection spans all rows; Dispose resets it.
	/// </summary>
	private static AllianceWarOreAllianceItem selectedItem;

	public void SetData(AllianceWarRankItemData data)
	{
		Data = data;
		LabelName.text = data.AllianceName;
		LabelAmount.text = data.Ore.ToString();
		Symbol.SetSymbols(data.AllianceSymbole);
	}

	public void Dispose()
	{
		selectedItem = null;
	}

	public void Select()
	{
		if (selectedItem != null && selectedItem != this)
		{
			Utils.SetActive(selectedItem.GoSelected, false);
		}
		Utils.SetActive(GoSelected, true);
		selectedItem = this;
	}
}
