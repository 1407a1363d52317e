using System.Collections.Generic;

/// <summary>
/// The per-level tables of the building info "more info" popup. Every building type gets the
/// same generator: a level column and one column for each benefit the building's rows carry.
/// </summary>
public static class BuildingInfoUtils
{
	public delegate void PrepareData(out string[] header, out List<string[]> elements, BuildingInfo info);

	private static Dictionary<string, PrepareData> _prepareDataMap;

	/// <summary>A generator for each building type of the building table.</summary>
	public static Dictionary<string, PrepareData> PrepareDataMap
	{
		get
		{
			if (_prepareDataMap == null)
			{
				_prepareDataMap = new Dictionary<string, PrepareData>();
			}
			List<string> types = ConfigManager.inst.DB_Building.GetTypes();
			for (int i = 0; i < types.Count; i++)
			{
				if (!_prepareDataMap.ContainsKey(types[i]))
				{
					_prepareDataMap.Add(types[i], PrepareBenefitTable);
				}
			}
			return _prepareDataMap;
		}
	}

	/// <summary>
	/// Header "Level" and the benefit names of the building's first level; one row per level, the
	/// level followed by its benefit values.
	/// </summary>
	private static void PrepareBenefitTable(out string[] header, out List<string[]> elements, BuildingInfo info)
	{
		List<BuildingInfo> levels = ConfigManager.inst.DB_Building.GetLevels(info.Type);
		List<string> benefitIds = new List<string>();
		BuildingInfo first = levels.Count > 0 ? levels[0] : info;
		string[] ids = { first.Benefit_ID_1, first.Benefit_ID_2, first.Benefit_ID_3 };
		List<string> headerList = new List<string>();
		headerList.Add(Utils.XLAT("id_level"));
		for (int i = 0; i < ids.Length; i++)
		{
			PropertyDefinition prop = GetProperty(ids[i]);
			if (prop != null)
			{
				benefitIds.Add(ids[i]);
				headerList.Add(prop.Name);
			}
		}
		header = headerList.ToArray();

		elements = new List<string[]>();
		for (int i = 0; i < levels.Count; i++)
		{
			BuildingInfo level = levels[i];
			string[] row = new string[benefitIds.Count + 1];
			row[0] = level.Building_Lvl.ToString();
			for (int b = 0; b < benefitIds.Count; b++)
			{
				row[b + 1] = GetProperty(benefitIds[b]).ConvertToDisplayString(GetBenefitValue(level, benefitIds[b]), false, true);
			}
			elements.Add(row);
		}
	}

	// Benefit columns hold the property's internal id.
	private static PropertyDefinition GetProperty(string benefitId)
	{
		long internalId = 0;
		if (string.IsNullOrEmpty(benefitId) || !DB.DatabaseTools.UpdateData(benefitId, ref internalId))
		{
			return null;
		}
		return ConfigManager.inst.DB_Properties[internalId];
	}

	private static double GetBenefitValue(BuildingInfo level, string benefitId)
	{
		if (level.Benefit_ID_1 == benefitId)
		{
			return level.Benefit_Value_1;
		}
		if (level.Benefit_ID_2 == benefitId)
		{
			return level.Benefit_Value_2;
		}
		if (level.Benefit_ID_3 == benefitId)
		{
			return level.Benefit_Value_3;
		}
		return 0;
	}
}
