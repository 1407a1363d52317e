using System.Collections.Generic;
using DB;

/// <summary>
/// How the player's bonuses change one value (row id "calc_march_capacity"): the totals of the
/// value properties are added to the base, then the sum of the percent properties' totals (as
/// fractions) scales the result.
/// </summary>
public class BenefitCalcInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "value_props")]
    public List<string> valueProps = new List<string>();

    [Config(Name = "percent_props")]
    public List<string> percentProps = new List<string>();
}

public class ConfigBenefitCalc : ConfigTable<BenefitCalcInfo>
{
    /// <summary>
    /// The sum of the player's percent bonuses of a calculation, 0.15 for +15%; 0 for an unknown
    /// calculation.
    /// </summary>
    public float GetBenefitPercentage(string calcID)
    {
        BenefitCalcInfo info = GetByID(calcID);
        return info != null ? SumTotals(info.percentProps) : 0f;
    }

    /// <summary>
    /// (baseValue + value bonuses) * (1 + percent bonuses): base 100 with a +20 bonus and +50%
    /// gives 180. An unknown calculation leaves the base as it is.
    /// </summary>
    public float GetFinalData(float baseValue, string calcID)
    {
        BenefitCalcInfo info = GetByID(calcID);
        if (info == null)
            return baseValue;
        return (baseValue + SumTotals(info.valueProps)) * (1f + SumTotals(info.percentProps));
    }

    /// <summary>
    /// GetFinalData for a count; the result is truncated, so 1 with +50% stays 1.
    /// </summary>
    public int GetFinalData(int baseValue, string calcID)
    {
        return (int)GetFinalData((float)baseValue, calcID);
    }

    private static float SumTotals(List<string> props)
    {
        float sum = 0f;
        for (int i = 0; i < props.Count; i++)
            sum += DBManager.inst.DB_Local_Benefit.Get(props[i]).total;
        return sum;
    }
}
