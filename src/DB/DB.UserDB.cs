/*
 * Keeps a uid-sorted cache of UserData built from Hashtable payloads and raises events when
 * entries are created, updated or removed. Update is the entry point. It reads the uid from the
 * payload, decodes into the existing entry in place, or falls back to Add for unknown uids. Every
 * create, update and remove also raises onDataChanged. Lookups by id check the NPC configuration
 * before the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
//玩家数据库
namespace DB
{
    public class UserDB
    {
        public event Action<long> onDataChanged;
        public event Action<long> onDataUpdate;
        public event Action<long> onDataRemove;
        public event Action<long> onDataCreate;

        /// <summary>
        /// This holds real players only. NPC users returned by Get are built on each call and never
        /// stored here.
        /// </summary>
        private SortedDictionary<long, UserData> _datas = new SortedDictionary<long, UserData>();
        public UserDB()
        {

        }

        public long GetMemorySize()
        {
            return DatabaseUtils.GetMemorySize(typeof(UserData), _datas.Count);
        }

        public void Publish_OnDataChanged(long uid)
        {
            if (onDataChanged != null)
                onDataChanged(uid);
        }

        void Publish_OnDataCreate(long uid)
        {
            if (onDataCreate != null)
                onDataCreate(uid);
            Publish_OnDataChanged(uid);
        }

        void Publish_OnDataUpdate(long uid)
        {
            if (onDataUpdate != null)
                onDataUpdate(uid);
            Publish_OnDataChanged(uid);
        }

        /// <summary>
        /// The order is the reverse of create and update: onDataChanged fires before onDataRemove,
        /// while the entry is already gone from _datas.
        /// </summary>
        void Publish_OnDataRemove(long uid)
        {
            Publish_OnDataChanged(uid);
            if (onDataRemove != null)
                onDataRemove(uid);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        bool Add(object orgData, long updateTime)
        {
            if (orgData == null)
                return false;
            Hashtable ht = orgData as Hashtable;
            if (ht == null)
                return false;
            UserData data = new UserData();
            bool success = data.Decode(ht, updateTime);
            // An entry is rejected when decoding fails, when its uid is 0, or when the uid is
            // already cached. Add therefore never overwrites an entry; Update handles existing
            // uids.
            if (success && data.uid != 0 && !_datas.ContainsKey(data.uid))
            {
                _datas.Add(data.uid, data);
                Publish_OnDataCreate(data.uid);
                return true;
            }

            return false;
        }

        public bool Update(object orgData, long updateTime)
        {
            if (orgData == null)
                return false;
            Hashtable ht = orgData as Hashtable;
            if (ht == null)
                return false;
            // A return of 0 means the Hashtable has no parsable "uid", so such payloads are
            // dropped before any decode.
            long key = CheckKeyFromData(ht);
            if (key == 0)
                return false;
            if (_datas.ContainsKey(key))
            {
                // Because UserData is a class, decoding through the indexer updates the cached
                // object in place. A failed decode raises no event.
                if (_datas[key].Decode(ht, updateTime))
                {
                    Publish_OnDataUpdate(key);
                    return true;
                }
                else
                    return false;
            }
            else
            {
                return Add(orgData, updateTime);
            }
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList array = orgDatas as ArrayList;
            if (array == null)
                return;
            // The result of each Update is ignored, so one bad element does not stop the rest of
            // the batch.
            for (int i = 0, max = array.Count; i < max; i++)
                Update(array[i], updateTime);
        }

        bool Remove(long id, long updateTime)
        {
            if (_datas.ContainsKey(id))
            {
                UserData data = _datas[id];
                // The entry is removed only if its own CheckUpdateTime accepts this time and its
                // id is not the local player's uid. The local player therefore can never be
                // evicted.
                if (data.CheckUpdateTime(updateTime))
                {
                    if (id != PlayerData.inst.uid)
                    {
                        _datas.Remove(id);
                        Publish_OnDataRemove(id);
                        return true;
                    }
                }
            }

            return false;
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList array = orgDatas as ArrayList;
            if (array == null)
                return;
            for (int i = 0, max = array.Count; i < max; i++)
            {
                long id = 0;
                // Each element is turned into text and then into an id, so both numeric and string
                // ids in the list reach Remove.
                DatabaseTools.UpdateData(array[i].ToString(), ref id);
                Remove(id, updateTime);
            }
        }

        public UserData Get(long id)
        {
            // An NPC match wins over any cached user with the same id. It returns a fresh UserData
            // holding the NPC's name and icon index, and changes to it are not kept.
            if (ConfigManager.inst.DB_NPC != null)
            {
                NPC_Info npc = ConfigManager.inst.DB_NPC.GetDataByUid(id);
                if (npc != null)
                {
                    UserData ud = new UserData();
                    ud.Set(id, npc.LOC_Name, 0, npc.iconIndex, 0);
                    return ud;
                }
            }
            if (_datas.ContainsKey(id))
                return _datas[id];
            return null;
        }

        public UserData GetUserByChannelId(long channelId)
        {
            // This is a linear scan in ascending uid order. When several users share a channelId,
            // the one with the lowest uid is returned, and null is returned when none match.
            var iter = _datas.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.channelId == channelId)
                    return iter.Current;
            }
            return null;
        }

        /// <summary>
        /// 显示详情
        /// </summary>
        public void ShowInfo()
        {
            string result = "<color=blue>User Database Info </color>\n";
            result += "User count : " + _datas.Count + "\n";

            SortedDictionary<long, UserData>.KeyCollection.Enumerator iter = _datas.Keys.GetEnumerator();
            while (iter.MoveNext())
                result += string.Empty + iter.Current + "\n";
            UnityEngine.Debug.Log(result);
        }

        /// <summary>
        /// A bare Int64 payload is treated as the uid itself. For a Hashtable, its "uid" value is
        /// parsed, and 0 stands for "no key".
        /// </summary>
        private long CheckKeyFromData(object orgData)
        {
            if (orgData == null)
                return 0;
            Hashtable ht = orgData as Hashtable;
            if (orgData is Int64)
            {
                long uid = 0;
                DatabaseTools.UpdateData(orgData.ToString(), ref uid);
                return uid;
            }
            else if (ht == null)
                return 0;
            long uid2 = 0;
            if (ht["uid"] != null && Int64.TryParse(ht["uid"].ToString(), out uid2))
                return uid2;
            return 0;
        }
    }
}
