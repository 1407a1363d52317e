/// <summary>
/// An alliance quest: its name key and how long it runs (seconds).
/// </summary>
public class AllianceQuestInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "duration")]
    public long Duration;

    public string LocName
    {
        get { return Utils.XLAT(locName); }
    }
}

/// <summary>
/// The alliance quest table. It is not among the loaded config files; quests are added to it on
/// the client (CreateFakeData).
/// </summary>
public class ConfigAllianceQuest : ConfigTable<AllianceQuestInfo>
{
    public AllianceQuestInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// Adds a quest row for the id (its id string is the number), replacing one already there.
    /// </summary>
    public void CreateFakeData(long questId)
    {
        AllianceQuestInfo info = new AllianceQuestInfo();
        info.internalId = questId;
        info.ID = questId.ToString();
        m_DataByInternalID[questId] = info;
        m_DataByID[info.ID] = info;
        RowsChanged();
    }
}
