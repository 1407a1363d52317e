/*
 * Formats one history entry as a single line: how long ago it happened, followed by an action text
 * that takes the player name, cost, item name and amount.
 */
using System.Collections;
using UnityEngine;
using DB;

public class ValhallaStoreRecordSlot : MonoBehaviour
{
    [SerializeField] UILabel _record;

    public void SetData(ValhallaStoreType type, Hashtable itemData)
    {
        string action = type == ValhallaStoreType.ValorCoin ? Utils.XLAT("alliance_hero_hall_store_history_bought_item") : Utils.XLAT("alliance_hero_hall_log_bought_item");
        // ctime starts at the current server time, so dt stays 0 unless UpdateData replaces it
        // from the entry. The other fields start at 0 or empty the same way.
        long ctime = NetServerTime.inst.ServerTimestamp;
        DatabaseTools.UpdateData(itemData, "ctime", ref ctime);
        long dt = NetServerTime.inst.ServerTimestamp - ctime;

        long itemId = 0;
        DatabaseTools.UpdateData(itemData, "item_id", ref itemId);
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);

        string playerName = string.Empty;
        DatabaseTools.UpdateData(itemData, "name", ref playerName);
        long itemCount = 0;
        DatabaseTools.UpdateData(itemData, "amount", ref itemCount);
        long itemPrice = 0;
        DatabaseTools.UpdateData(itemData, "cost", ref itemPrice);
        if (info != null)
        {
            // Arguments go in the order name, cost, item name, amount, as format indices 0 to 3 of
            // the localized template. With no item config the label keeps its previous text.
            _record.text = string.Format(Utils.FormatOfflineTime(dt) + " " + action, playerName, itemPrice, info.LocName, itemCount);
        }
    }
}
