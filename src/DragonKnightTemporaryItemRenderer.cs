/*
 * Shows one temporary dungeon item, with its icon, owned count, name and description, and uses one
 * unit on request. OnUseItem first syncs the search path to the server and only then sends
 * dragonKnight:useDkItem with a count of 1. On success it redraws the count and tells the popup
 * through the stored callback.
 */
using DB;
using NextLevelDungeon;
using System;
using System.Collections;
using UnityEngine;

public class DragonKnightTemporaryItemRenderer : MonoBehaviour
{
    public UITexture m_ItemIcon;
    public UILabel m_ItemOwned;
    public UILabel m_ItemName;
    public UILabel m_ItemDesc;

    private long m_ItemId;
    private Action<long> m_Callback;

    public void SetData(DragonKnightDungeonData.BagInfo item, Action<long> callback)
    {
        m_ItemId = item.itemId;
        m_Callback = callback;
        UpdateUI();
    }

    public void OnUseItem()
    {
        DragonKnightSystem.Instance.RoomManager.SyncSearchPathToServer(() => {
            Hashtable param = new Hashtable();
            param["item"] = m_ItemId;
            param["count"] = 1;
            MessageHub.inst.GetPortByAction("dragonKnight:useDkItem").SendRequest(param, (ret, data) => {
                if (ret)
                {
                    // Redraws before the callback so the popup sees the updated count when it
                    // decides whether to remove the row.
                    UpdateUI();
                    if (m_Callback != null)
                    {
                        m_Callback(m_ItemId);
                    }
                }
            });
        }, null);
    }


    public DragonKnightDungeonData.BagInfo BagItem
    {
        get
        {
            // Reads the live bag entry on each access, so the count reflects the latest data; an
            // id missing from the dictionary makes the indexer throw.
            return DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData().TemporaryItems[m_ItemId];
        }
    }

    private void UpdateUI()
    {
        var item = ConfigManager.inst.DB_DragonKnightItem.Get(m_ItemId);
        BuilderFactory.Instance.HandyBuild(m_ItemIcon, item.ImagePath, (success, obj, param) => { }, true);
        m_ItemOwned.text = "x " + BagItem.count;
        m_ItemName.text = item.LocName;
        m_ItemDesc.text = item.LocDesc;
    }
}
