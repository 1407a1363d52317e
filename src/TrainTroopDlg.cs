using System.Collections.Generic;
using UI;

/// <summary>
/// Trains troops in a barracks-like building of the city (Parameter.buildingId): one row for each
/// unit the building trains; the picked unit is trained count at a time
/// (City:trainTroop), which starts the building's training job.
/// </summary>
public class TrainTroopDlg : Dialog
{
	public class Parameter : DialogParameter
	{
		public long buildingId;
	}

	public ChoiceRows rows;
	public UILabel selectedName;
	public UIInput count;
	public UIButton trainButton;

	private long _buildingId;
	private Unit_StatisticsInfo _selected;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_buildingId = ((Parameter)orgParam).buildingId;
		List<Unit_StatisticsInfo> units = BarracksManager.Instance.GetAllUnitsCanTrain(CityManager.inst.GetBuildingFromID(_buildingId).mType);
		rows.Fill(units, unit => unit.ID, unit => Utils.XLAT(unit.Troop_Name_LOC_ID), Select);
		Select(units.Count > 0 ? units[0] : null);
	}

	private void Select(Unit_StatisticsInfo unit)
	{
		_selected = unit;
		selectedName.text = unit == null ? string.Empty : Utils.XLAT(unit.Troop_Name_LOC_ID);
		trainButton.isEnabled = unit != null;
	}

	public void OnTrainClick()
	{
		int amount;
		if (_selected == null || !int.TryParse(count.value, out amount) || amount <= 0)
			return;
		RequestManager.inst.SendRequest("City:trainTroop", Utils.Hash("building_id", _buildingId, "troop_class", _selected.ID, "count", amount), (ok, data) =>
		{
			if (ok)
				UIManager.inst.CloseDlg();
		}, true);
	}
}
