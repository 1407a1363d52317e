/// <summary>
/// A reward the lucky archer's board can hold (a config row): the reward group it belongs to, the
/// item and amount, and whether it is one of the group's rare rewards shown when picking a group.
/// The board's rewards name their row by id.
/// </summary>
public class LuckyArcherRewardsInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "group_id")]
    public long groupId;

    [Config(Name = "item_id")]
    public long itemId;

    [Config(Name = "value")]
    public int value;

    [Config(Name = "is_rare")]
    public bool IsRare;
}
