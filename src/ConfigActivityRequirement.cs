using System.Collections.Generic;

/// <summary>
/// A way to score points in a round of a time-limit event, described by its text key.
/// </summary>
public class ActivityRequirementInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "activity_sub_id")]
    public long ActivitySubID;

    [Config(Name = "loc_desc")]
    public string locDesc;

    public string Description
    {
        get { return Utils.XLAT(locDesc); }
    }
}

public class ConfigActivityRequirement : ConfigTable<ActivityRequirementInfo>
{
    /// <summary>
    /// The ways to score in a round, in internal id order.
    /// </summary>
    public List<ActivityRequirementInfo> GetCurrentRequirementInfo(long activitySubId)
    {
        List<ActivityRequirementInfo> rows = GetRows();
        return rows.FindAll(x => x.ActivitySubID == activitySubId);
    }
}
