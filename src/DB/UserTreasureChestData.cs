using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A gift chest the player holds (table "user_treasure_chest"): which chest it is (ConfigId, an
    /// internal id of the item table) and when the player sent it to the alliance (0 while it is
    /// still the player's to send).
    /// </summary>
    public class UserTreasureChestData : BaseData
    {
        public long chestId;
        public long uid;
        public long ConfigId;
        public long SendTime;

        public bool CanSend
        {
            get { return SendTime == 0; }
        }

        /// <summary>
        /// The chest's name; empty for a chest the item table does not know.
        /// </summary>
        public string Name
        {
            get
            {
                ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(ConfigId);
                return info != null ? info.LocName : string.Empty;
            }
        }

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "chest_id", ref chestId);
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "config_id", ref ConfigId);
            changed |= DatabaseTools.UpdateData(data, "send_time", ref SendTime);
            return changed;
        }
    }

    public class UserTreasureChestDB : BaseDB<UserTreasureChestData>
    {
        public event System.Action<UserTreasureChestData> onDataChanged;

        protected override string KeyName
        {
            get { return "chest_id"; }
        }

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(Get(id));
        }

        /// <summary>
        /// The chests of that player, oldest first.
        /// </summary>
        public List<UserTreasureChestData> GetUserChests(long uid)
        {
            List<UserTreasureChestData> list = new List<UserTreasureChestData>();
            foreach (UserTreasureChestData data in _datas.Values)
            {
                if (data.uid == uid)
                    list.Add(data);
            }
            list.Sort((a, b) => a.chestId.CompareTo(b.chestId));
            return list;
        }

        /// <summary>
        /// How many chests that player may still send.
        /// </summary>
        public int GetAllCanSendUserChest(long uid)
        {
            return GetUserChests(uid).FindAll(data => data.CanSend).Count;
        }
    }
}
