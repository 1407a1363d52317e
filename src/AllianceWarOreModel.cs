/*
 * Holds one alliance's ore-war score and the fortress and temple records that belong to it. Its
 * static helpers read location, state, current ore and loss rate from either record type passed as
 * object. The distribution popup builds a model per selected alliance, looks buildings up by
 * config id and passes each record to a building row, which calls the static helpers.
 */
using DB;
using System.Collections;
using System.Collections.Generic;

public class AllianceWarOreCalcModel
{
	private long acOreBase;
	private long acOreDelta;
	private long acOwnerAllianceID;
	private long acUtime;
}

public class AllianceWarOreModel
{
	public enum State
	{
		Fight,
		SelfFight,
		Uncompleted,
		NotConstruct,
		Constructing,
		Constructed,
	}

	public long Score;

	/// <summary>
	/// Read from game config once, in the static constructor, the first time the type is used;
	/// later config changes do not reach them.
	/// </summary>
	public static readonly long AC_ROB_FREQUENCY;
	public static readonly double AC_ROB_RATE;

	private List<object> buildingDataList = new List<object>();

	static AllianceWarOreModel()
	{
		AC_ROB_FREQUENCY = ConfigManager.inst.DB_GameConfig.GetLongValue("alliance_warfare_ore_robbing_frequency", 0);
		AC_ROB_RATE = ConfigManager.inst.DB_GameConfig.GetDoubleValue("alliance_warfare_ore_robbing_rate", 0);
	}

	/// <summary>
	/// With null data it returns before reading anything, leaving Score at 0 and the list empty. It
	/// appends without clearing.
	/// </summary>
	public void Init(long allianceID, Hashtable orgData)
	{
		if (orgData == null)
		{
			return;
		}
		DatabaseTools.UpdateData(orgData, "score", ref Score);
		List<AllianceFortressData> fortressInfos = DBManager.inst.DB_AllianceFortress.GetByAllianceId(allianceID);
		foreach (AllianceFortressData item in fortressInfos)
		{
			buildingDataList.Add(item);
		}
		AllianceTempleData templeInfo = DBManager.inst.DB_AllianceTemple.GetByAllianceID(allianceID);
		if (templeInfo != null)
		{
			buildingDataList.Add(templeInfo);
		}
	}

	/// <summary>
	/// Returns the first record whose ConfigId matches, checking fortresses before the temple, or
	/// null when none matches.
	/// </summary>
	public object GetDataByConfigID(long configID)
	{
		for (int i = 0; i < buildingDataList.Count; i++)
		{
			var data = buildingDataList[i];
			if (data is AllianceFortressData)
			{
				if ((data as AllianceFortressData).ConfigId == configID)
				{
					return data;
				}
			}
			else if (data is AllianceTempleData)
			{
				if ((data as AllianceTempleData).ConfigId == configID)
				{
					return data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Sums AcOre over all records; an empty model gives 0.
	/// </summary>
	public long GetCurrentOre()
	{
		long ore = 0;
		for (int i = 0; i < buildingDataList.Count; i++)
		{
			var data = buildingDataList[i];
			ore += GetBuildingCurrentOre(data);
		}
		return ore;
	}

	public static Coordinate GetBuildingLocation(object data)
	{
		if (data is AllianceFortressData)
		{
			var d = data as AllianceFortressData;

			return d.Location;
		}
		else if (data is AllianceTempleData)
		{
			var d = data as AllianceTempleData;

			return d.Location;
		}
		else
		{
			// Null or unknown input gives the default coordinate.
			return default(Coordinate);
		}
	}
	public static State GetBuildingState(object data)
	{
		if (data == null)
		{
			return State.NotConstruct;
		}
		if (data is AllianceFortressData)
		{
			var d = data as AllianceFortressData;
			// A positive loss rate counts as a fight and outranks the build state; SelfFight is
			// chosen when the record's owner alliance id matches the player's alliance.
			if (d.GetOreLostSpeed() > 0)
			{
				if (d.AcOwnerAllianceID == PlayerData.inst.userData.allianceId)
				{
					return State.SelfFight;
				}
				else
				{
					return State.Fight;
				}
			}
			else
			{
				// Only unComplete and building map to unfinished states; any other state string
				// counts as built.
				switch (d.State)
				{
					case "unComplete":
						return State.Uncompleted;
					case "building":
						return State.Constructing;
					default:
						return State.Constructed;
				}
			}
		}
		else if (data is AllianceTempleData)
		{
			var d = data as AllianceTempleData;
			if (d.GetOreLostSpeed() > 0)
			{
				if (d.AcOwnerAllianceID == PlayerData.inst.userData.allianceId)
				{
					return State.SelfFight;
				}
				else
				{
					return State.Fight;
				}
			}
			else
			{
				switch (d.State)
				{
					case "unComplete":
						return State.Uncompleted;
					case "building":
						return State.Constructing;
					default:
						return State.Constructed;
				}
			}
		}
		else
		{
			return State.NotConstruct;
		}
	}

	public static long GetBuildingCurrentOre(object data)
	{
		if (data is AllianceFortressData)
		{
			var d = data as AllianceFortressData;
			return d.AcOre;
		}
		else if (data is AllianceTempleData)
		{
			var d = data as AllianceTempleData;
			return d.AcOre;
		}
		else
		{
			// Null and other types count as zero ore.
			return 0;
		}
	}

	public static long GetBuildingOreLostSpeed(object data)
	{
		if (data is AllianceFortressData)
		{
			var d = data as AllianceFortressData;
			return d.GetOreLostSpeed();
		}
		else if (data is AllianceTempleData)
		{
			var d = data as AllianceTempleData;
			return d.GetOreLostSpeed();
		}
		else
		{
			return 0;
		}
	}
}
