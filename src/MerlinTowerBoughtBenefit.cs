using System.Collections;
using System.Collections.Generic;
using DB;

/// <summary>
/// The player's tower shop state after a purchase, as the server returns it: the magic left, the
/// shop benefits bought (MagicTowerShopInfo internal ids) and the march capacity.
/// </summary>
public class MerlinTowerBoughtBenefit
{
    public long magic;
    public List<int> shopItems = new List<int>();
    public long capacity;

    public void Decode(Hashtable data)
    {
        if (data == null)
            return;
        DatabaseTools.UpdateData(data, "magic", ref magic);
        DatabaseTools.UpdateData(data, "capacity", ref capacity);
        if (data.ContainsKey("shop_items"))
        {
            shopItems.Clear();
            ArrayList items = data["shop_items"] as ArrayList;
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    int id = 0;
                    if (DatabaseTools.UpdateData(items[i], ref id))
                        shopItems.Add(id);
                }
            }
        }
    }
}
