/// <summary>
/// A resource building (farm and the like): what it produces and holds at its level, raised by
/// the player's percent bonuses on its production and storage benefits.
/// </summary>
public class BuildingControllerResource : BuildingControllerNew
{
	/// <summary>Production per second with bonuses.</summary>
	public double GenerateSpeed
	{
		get
		{
			BuildingInfo info = Info;
			if (info == null)
			{
				return 0;
			}
			return info.GenerateInHour * (1f + GetBenefitPercentage(info.Benefit_ID_1)) / 3600d;
		}
	}

	/// <summary>What the building holds at most, with bonuses.</summary>
	public double StorageMaxValue
	{
		get
		{
			BuildingInfo info = Info;
			if (info == null)
			{
				return 0;
			}
			return info.Storage * (1f + GetBenefitPercentage(info.Benefit_ID_2));
		}
	}

	private BuildingInfo Info
	{
		get { return ConfigManager.inst.DB_Building.GetData(mBuildingItem.mType, mBuildingItem.mLevel); }
	}

	/// <summary>
	/// The percent bonuses of the calculation that goes with a benefit: the base property
	/// "prop_X_base_value" is raised by calculation "calc_X". 0 when the benefit has none.
	/// </summary>
	private static float GetBenefitPercentage(string benefitId)
	{
		long internalId;
		if (!DB.DatabaseTools.UpdateData(benefitId, out internalId))
		{
			return 0f;
		}
		PropertyDefinition prop = ConfigManager.inst.DB_Properties[internalId];
		const string prefix = "prop_";
		const string suffix = "_base_value";
		if (prop == null || prop.ID == null || prop.ID.Length <= prefix.Length + suffix.Length || !prop.ID.StartsWith(prefix) || !prop.ID.EndsWith(suffix))
		{
			return 0f;
		}
		string name = prop.ID.Substring(prefix.Length, prop.ID.Length - prefix.Length - suffix.Length);
		return ConfigManager.inst.DB_BenefitCalc.GetBenefitPercentage("calc_" + name);
	}
}
