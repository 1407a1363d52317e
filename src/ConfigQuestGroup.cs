/// <summary>
/// A group of quests (the advanced tutorial): its description key and the rewards given once all
/// its quests are done.
/// </summary>
public class QuestGroupInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "loc_name_id")]
    public string loc_name_id;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward Rewards;
}

public class ConfigQuestGroup : ConfigTable<QuestGroupInfo>
{
    public QuestGroupInfo GetData(long internalId)
    {
        return GetByInternalID(internalId);
    }
}
