/// <summary>
/// Compares two inventory items, returning an int that sets their sort order.
/// </summary>
public interface IItemSort
{
    int Sort(DB.InventoryItemData item1, DB.InventoryItemData item2);
}
