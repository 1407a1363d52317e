using System.Collections.Generic;

/// <summary>
/// A VIP level: the VIP points it needs, the privileges and the benefits it gives.
/// </summary>
public class VIP_Level_Info
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "level")]
    public int Level;

    [Config(Name = "points")]
    public int Points;

    /// <summary>
    /// The privileges the level gives (e.g. "dk_dungeon_skip").
    /// </summary>
    [Config(Name = "privileges")]
    public List<string> privileges = new List<string>();

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits = new Benefits();

    public bool ContainsPrivilege(string privilege)
    {
        return privileges != null && privileges.Contains(privilege);
    }
}

public class ConfigVIP_Level : ConfigTable<VIP_Level_Info>
{
    /// <summary>
    /// The highest level whose points are reached, or null below the first level.
    /// </summary>
    public VIP_Level_Info VIPInfoForPoints(int points)
    {
        VIP_Level_Info result = null;
        foreach (VIP_Level_Info info in m_DataByInternalID.Values)
        {
            if (info.Points <= points && (result == null || info.Level > result.Level))
                result = info;
        }
        return result;
    }

    /// <summary>
    /// The lowest VIP level that gives the benefit (a property id such as
    /// "prop_talent_extra_scheme_value"); 0 when no level gives it.
    /// </summary>
    public int GetVipLevelByBenefitId(string benefitId)
    {
        int result = 0;
        foreach (VIP_Level_Info info in m_DataByInternalID.Values)
        {
            foreach (Benefits.BenefitValuePair pair in info.benefits.GetBenefitsPairs(true))
            {
                if (pair.propertyDefinition != null && pair.propertyDefinition.ID == benefitId && (result == 0 || info.Level < result))
                    result = info.Level;
            }
        }
        return result;
    }
}
