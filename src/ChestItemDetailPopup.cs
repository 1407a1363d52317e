/*
 * Shows what an opened chest gave. OnOpen keeps the result from the Parameter and builds the list
 * from it. Each Hashtable key that parses as a long becomes an item id, with its value as the
 * quantity. Entries are then sorted by config Priority and turned into icons showing image,
 * localized name and quantity. OnClose disposes the icon group and drops the result.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class ChestItemDetailPopup : UI.Popup
{
    public class Parameter : PopupParameter
    {
        /// <summary>
        /// Read as a Hashtable of item-id keys to quantities; any other object gives an empty list.
        /// </summary>
        public object result;
    }

    public IconGroup group;
    public UILabel title;
    private object result;
    public UIScrollView scroll;

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);
        // Precondition: orgParam must be a ChestItemDetailPopup.Parameter, because param is used
        // without a null check.
        Parameter param = orgParam as Parameter;
        result = param.result;
        UpdateUI();
    }

    private void UpdateUI()
    {
        List<DB.ConsumableItemData> dataList = new List<DB.ConsumableItemData>();
        title.text = ScriptLocalization.Get("id_open_chest_title", true);

        Hashtable hash = result as Hashtable;
        if (hash != null && hash.Count > 0)
        {
            IEnumerator ie = hash.Keys.GetEnumerator();
            while (ie.MoveNext())
            {
                string key = ie.Current.ToString();
                long internalId = 0;
                // Keys that are not numeric are skipped, so a key "1001" adds item 1001 while a
                // non-numeric key adds nothing.
                if (long.TryParse(key, out internalId))
                {
                    DB.ConsumableItemData data = new DB.ConsumableItemData();
                    data.internalId = internalId;
                    long quantity = 0;
                    object value = hash[ie.Current];
                    // If the value does not parse, quantity stays 0 and the item is still listed.
                    long.TryParse(value.ToString(), out quantity);
                    data.quantity = quantity;
                    dataList.Add(data);
                }
            }
        }

        // Ascending Priority, so an item with Priority 1 comes before one with Priority 3.
        dataList.Sort(CompareShopItem);
        List<IconData> dataSource = new List<IconData>();
        for (int i = 0; i < dataList.Count; i++)
        {
            long internalId = dataList[i].internalId;
            ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(internalId);
            IconData data = new IconData();
            data.image = itemInfo.ImagePath;
            data.contents = new string[2];
            data.contents[0] = itemInfo.LocName;
            data.contents[1] = dataList[i].quantity.ToString();
            dataSource.Add(data);
        }

        group.CreateIcon(dataSource);
        // After the icons are rebuilt, the scroll view returns to its start.
        scroll.ResetPosition();
    }

    private int CompareShopItem(DB.ConsumableItemData a, DB.ConsumableItemData b)
    {
        ItemStaticInfo config1 = ConfigManager.inst.DB_Items.GetItem(a.internalId);
        ItemStaticInfo config2 = ConfigManager.inst.DB_Items.GetItem(b.internalId);
        return config1.Priority.CompareTo(config2.Priority);
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        group.Dispose();
        result = null;
    }

}
