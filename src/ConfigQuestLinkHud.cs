/// <summary>
/// Where a quest's go-to button leads: Param is handed to LinkerHub.Distribute.
/// </summary>
public class QuestLinkHudInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "param")]
    public string Param;
}

public class ConfigQuestLinkHud : ConfigTable<QuestLinkHudInfo>
{
    public QuestLinkHudInfo GetQuestLinkHudInfo(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
