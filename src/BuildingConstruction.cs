using DB;
using UI;

/// <summary>
/// The construction screen of a building of the city (Parameter.buildingId): its name, its level
/// and the next one with the time it takes; the build button has the building go up to it
/// (City:build).
/// </summary>
public class BuildingConstruction : Dialog
{
	public class Parameter : DialogParameter
	{
		public long buildingId;
	}

	public UILabel buildingName;
	public UILabel currentLevel;
	public UILabel nextLevel;
	public UILabel buildTime;
	public UIButton buildButton;

	private long _buildingId;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_buildingId = ((Parameter)orgParam).buildingId;
		CityMapData building = DBManager.inst.DB_CityMap.Get(_buildingId);
		BuildingInfo current = ConfigManager.inst.DB_Building.GetData(building.typeId);
		BuildingInfo next = ConfigManager.inst.DB_Building.GetData(current.Type, current.Building_Lvl + 1);
		buildingName.text = Utils.XLAT(current.Building_LOC_ID);
		currentLevel.text = current.Building_Lvl.ToString();
		nextLevel.text = next == null ? string.Empty : next.Building_Lvl.ToString();
		buildTime.text = next == null ? string.Empty : Utils.FormatTime((long)next.Build_Time);
		buildButton.isEnabled = next != null;
	}

	public void OnBuildClick()
	{
		RequestManager.inst.SendRequest("City:build", Utils.Hash("building_id", _buildingId), (ok, data) =>
		{
			if (ok)
				UIManager.inst.CloseDlg();
		}, true);
	}
}
