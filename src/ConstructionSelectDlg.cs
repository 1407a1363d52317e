using System.Collections.Generic;
using UI;

/// <summary>
/// Picks what to build on an empty plot of the city (Parameter.slotId): one row for each kind of
/// building, with its first level's name; tapping a row builds it there (City:build).
/// </summary>
public class ConstructionSelectDlg : Dialog
{
	public class Parameter : DialogParameter
	{
		public long slotId;
	}

	public ChoiceRows rows;

	private long _slotId;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_slotId = ((Parameter)orgParam).slotId;
		List<BuildingInfo> firstLevels = ConfigManager.inst.DB_Building.GetTypes().ConvertAll(type => ConfigManager.inst.DB_Building.GetData(type, 1));
		rows.Fill(firstLevels.FindAll(first => first != null), first => first.Type, first => Utils.XLAT(first.Building_LOC_ID), Build);
	}

	private void Build(BuildingInfo building)
	{
		RequestManager.inst.SendRequest("City:build", Utils.Hash("slot_id", _slotId, "type_id", building.internalId), (ok, data) =>
		{
			if (ok)
				UIManager.inst.CloseDlg();
		}, true);
	}
}
