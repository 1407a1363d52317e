/// <summary>
/// Value type grouping a chest id, an item id and an integer item count.
/// </summary>
public struct RoomChest
{
    public long chestId;
    public long itemId;
    public int itemCount;
}
