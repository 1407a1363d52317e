using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Barracks state the server switches: whether troops can be upgraded.
/// </summary>
public class BarracksManager
{
	private static BarracksManager _instance;

	public static BarracksManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BarracksManager();
			}
			return _instance;
		}
	}

	public bool IsUpgradeTroopOpen;

	/// <summary>
	/// The units buildings of this type train, by the building level they need, lowest first.
	/// </summary>
	public List<Unit_StatisticsInfo> GetAllUnitsCanTrain(string buildingType)
	{
		List<Unit_StatisticsInfo> units = ConfigManager.inst.DB_Unit_Statistics.GetUnitsFromBuilding(buildingType);
		units.Sort(delegate(Unit_StatisticsInfo a, Unit_StatisticsInfo b) { return a.Requirement_Value_1.CompareTo(b.Requirement_Value_1); });
		return units;
	}

	/// <summary>
	/// The unit the building's training job is training, or null when it trains nothing.
	/// </summary>
	public Unit_StatisticsInfo GetCurrentTrainningUnit(long buildingID)
	{
		CityManager.BuildingItem building = CityManager.inst.GetBuildingFromID(buildingID);
		if (building == null)
			return null;
		JobHandle job = JobManager.Instance.GetJob(building.mTrainingJobID);
		Hashtable data = job == null ? null : job.Data as Hashtable;
		if (data == null || data["troop_class"] == null)
			return null;
		return ConfigManager.inst.DB_Unit_Statistics.GetData(data["troop_class"].ToString());
	}
}
