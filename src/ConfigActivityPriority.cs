/// <summary>
/// Where an event kind stands in the activity hub: rows keyed by the event key, smaller priority
/// first.
/// </summary>
public class ActivityPriorityInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "priority")]
    public int Priority;
}

public class ConfigActivityPriority : ConfigTable<ActivityPriorityInfo>
{
    /// <summary>
    /// The event's priority; an event without a row goes after all listed ones.
    /// </summary>
    public int GetPriority(string eventKey)
    {
        ActivityPriorityInfo info = GetByID(eventKey);
        return info != null ? info.Priority : int.MaxValue;
    }
}
