/*
 * Stores marches decoded from server Hashtables, keyed by march id, and keeps index lists of the
 * local player's own marches, of marches aimed at the player, and of other players' marches, each
 * also split into per-type buckets. UpdateDatas and RemoveDatas are the entry points. Update
 * re-decodes a known march or falls through to Add, and a march that reaches the done state is
 * removed and its id kept so later data for it is ignored. Every change fires general events, and
 * _AddMarch/_RemoveMarch also fire owner or target events. Init must run before any data arrives,
 * because the type buckets are indexed by the march type's integer value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DB
{
    public class MarchDB
    {
        /// <summary>
        /// Number of per-type buckets Init creates and ShowInfo prints. A MarchType whose integer
        /// value is 31 or more would index past the end of marchOwnerList and marchTargetList.
        /// </summary>
        private const int MarchTypeCount = 31;

        #region events
        /// <summary>
        /// Fired after the specific create, update or remove event for any stored march, whatever
        /// its owner or target.
        /// </summary>
        public event System.Action<long> onDataChanged;
        public event System.Action<long> onDataCreate;
        public event System.Action<long> onDataUpdate;
        public event System.Action<long> onDataRemove;
        /// <summary>
        /// Fired once per removal with no id, after the march has left _datas and every index list.
        /// </summary>
        public event System.Action onDataRemoved;

        /// <summary>
        /// Owner events fire only for ids in marchOwner. Changed follows each Create, Update and
        /// Remove.
        /// </summary>
        public event System.Action<long> onOwnerDataChanged;
        public event System.Action<long> onOwnerDataCreate;
        public event System.Action<long> onOwnerDataUpdate;
        public event System.Action<long> onOwnerDataRemove;
        /// <summary>
        /// Fired after the id has left marchOwner and its type bucket, while onOwnerDataRemove
        /// fires before that.
        /// </summary>
        public event System.Action<long> onOwnerDataRemoved;

        /// <summary>
        /// Target events mirror the owner events but cover only ids in marchTarget.
        /// </summary>
        public event System.Action<long> onTargetDataChanged;
        public event System.Action<long> onTargetDataCreate;
        public event System.Action<long> onTargetDataUpdate;
        public event System.Action<long> onTargetDataRemove;
        public event System.Action<long> onTargetDataRemoved;
        #endregion

        #region datas
        /// <summary>
        /// Holds only marches whose decoded state is not done. SortedDictionary enumerates in
        /// ascending id order, so every scan and the Marches snapshot follow that order.
        /// </summary>
        private SortedDictionary<long, MarchData> _datas = new SortedDictionary<long, MarchData>();
        /// <summary>
        /// Ids of marches owned by the local player, except the rally_attack, gve_rally_attack and
        /// rab_rally_attack types.
        /// </summary>
        public List<long> marchOwner = new List<long>();
        /// <summary>
        /// Ids of marches whose target is the local player, except the rally type.
        /// </summary>
        public List<long> marchTarget = new List<long>();

        /// <summary>
        /// One bucket per march type, indexed by the type's integer value. An id sits in at most
        /// one bucket, because _AddMarch strips it from every bucket before it adds it under its
        /// current type.
        /// </summary>
        public List<List<long>> marchOwnerList = new List<List<long>>();
        public List<List<long>> marchTargetList = new List<List<long>>();
        public List<long> othersMarch = new List<long>(); //存储所有其他玩家行军
        /// <summary>
        /// Ids that reached the done state or went through Remove. Add and Update reject these ids,
        /// and nothing in this class clears the list. ClearThirdPartMarch does not record ids here.
        /// </summary>
        private List<long> _doneList = new List<long>();

        /// <summary>
        /// Raised only when an id first enters marchOwner and IsMarchTypeNeedCount is true. Lowered
        /// when the id leaves marchOwner under the same test.
        /// </summary>
        private int _marchOwnerCount = 0; //玩家计入行军队列的行军数量
        #endregion
        public int marchOwnerCount
        {
            get { return _marchOwnerCount; }
        }

        #region Function
        /// <summary>
        /// Estimates memory from the MarchData type and the number of stored marches. The index
        /// lists are not counted.
        /// </summary>
        public long GetMemorySize()
        {
            long size = DatabaseUtils.GetMemorySize(typeof(MarchData), _datas.Count);
            return size;
        }
        /// <summary>
        /// Call once before any data. A second call appends 31 more buckets, but all lookups still
        /// use only the first 31.
        /// </summary>
        public void Init()
        {
            //here we init the marchtype's each type
            for (int i = 0; i < MarchTypeCount; i++)
            {
                marchOwnerList.Add(new List<long>());
                marchTargetList.Add(new List<long>());
            }
        }

        /// <summary>
        /// Considers only the local player's marches that are not returning. Scout, city_attack and
        /// rally return true whatever the alliance flag, and a non-alliance march of any other type
        /// moves on to the next one.
        /// </summary>
        public bool HasPVPMarch()
        {
            var result = false;
            var iter = _datas.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                var marchData = iter.Current;
                if (marchData == null || marchData.ownerUid != PlayerData.inst.uid)
                {
                    continue;
                }
                if (marchData.IsReturn)
                {
                    continue;
                }
                if (marchData.type == MarchData.MarchType.scout ||
                    marchData.type == MarchData.MarchType.city_attack ||
                    marchData.type == MarchData.MarchType.rally)
                {
                    result = true;
                    break;
                }
                // An unreturned alliance march of the player gives true only for a fortress or
                // temple reinforcement; other alliance marches are skipped.
                if (marchData.IsAcMarch)
                {
                    if (marchData.type == MarchData.MarchType.fortress_reinforce ||
                        marchData.type == MarchData.MarchType.temple_reinforce)
                    {
                        result = true;
                        break;
                    }
                    continue;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true for the first of the player's non-scout marches whose start or end location
        /// is a wonder or a wonder tower.
        /// </summary>
        public bool HasWonderMarch()
        {
            bool result = false;
            var iter = _datas.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                var marchData = iter.Current;
                if (marchData.type == MarchData.MarchType.scout)
                {
                    continue;
                }
                if (marchData == null || marchData.ownerUid != PlayerData.inst.uid)
                {
                    continue;
                }
                if (WonderUtils.IsWonder(marchData.startLocation) || WonderUtils.IsWonder(marchData.endLocation)
                    || WonderUtils.IsWonderTower(marchData.startLocation) || WonderUtils.IsWonderTower(marchData.endLocation)
                    )
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Reports the first of the player's marches, in id order, that looks overdue by server
        /// time. Returning marches count once endTime has passed. Marching attack or scout marches
        /// get one extra travel duration of grace. The result is empty when none qualifies.
        /// </summary>
        public string GetErrorMarchData()
        {
            var iterator = _datas.GetEnumerator();
            var result = string.Empty;

            while (iterator.MoveNext())
            {
                MarchData data = iterator.Current.Value;
                if ( data.ownerUid != PlayerData.inst.uid)
                {
                    continue;
                }

                if (data.state == MarchData.MarchState.returning)
                {
                    var curTime = NetServerTime.inst.ServerTimestamp;
                    if (data.endTime < curTime)
                    {
                        result = string.Format("{0} MarchNotDone From returning", data.marchId);
                        return result;
                    }
                }
                else if (data.state == MarchData.MarchState.marching)
                {
                    if (data.type == MarchData.MarchType.city_attack
                        || data.type == MarchData.MarchType.monster_attack
                        || data.type == MarchData.MarchType.world_boss_attack
                        || data.type == MarchData.MarchType.scout
                        )
                    {
                        // Travel duration, used as grace. For example, startTime 100 and endTime
                        // 160 give 60, so the march is flagged only when server time passes 220.
                        var stayTime = data.endTime - data.startTime;
                        var curTime = NetServerTime.inst.ServerTimestamp;
                        if (data.endTime + stayTime < curTime)
                        {
                            result = string.Format("{0} MarchNotDone From marching", data.marchId);
                            return result;
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Compares targetLocation with Equals across every stored march, whoever owns it. Returns
        /// on the first match.
        /// </summary>
        public bool HasMarchTowardTargetLocation(Coordinate targetLocation)
        {
            var iterator = _datas.GetEnumerator();

            while (iterator.MoveNext())
            {
                MarchData data = iterator.Current.Value;
                if (data.targetLocation.Equals(targetLocation))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Publish March Event Actions

        public void Publish_OnDataChanged(long marchId)
        {
            if (onDataChanged != null)
            {
                onDataChanged(marchId);
            }
        }

        /// <summary>
        /// In Add this runs after _AddMarch, so owner and target create events reach listeners
        /// before the general create event.
        /// </summary>
        public void Publish_OnDataCreate(long marchId)
        {
            if (onDataCreate != null)
            {
                onDataCreate(marchId);
            }
            Publish_OnDataChanged(marchId);
        }

        /// <summary>
        /// Fires the general update and changed events, then owner or target update only if the id
        /// is already indexed. Update calls this before _AddMarch re-indexes, so an owned march
        /// gets OwnerDataUpdate followed by OwnerDataCreate.
        /// </summary>
        public void Publish_OnDataUpdate(long marchId)
        {
            if (onDataUpdate != null)
            {
                onDataUpdate(marchId);
            }
            Publish_OnDataChanged(marchId);

            if (marchOwner.Contains(marchId))
            {
                Publish_OnOwnerDataUpdate(marchId);
            }
            if (marchTarget.Contains(marchId))
            {
                Publish_OnTargetDataUpdate(marchId);
            }
        }

        /// <summary>
        /// Runs while the march is still in _datas, so handlers can still read it through Get.
        /// </summary>
        public void Publish_OnDataRemove(long marchId)
        {
            if (onDataRemove != null)
            {
                onDataRemove(marchId);
            }
            Publish_OnDataChanged(marchId);
        }

        public void Publish_OnDataRemoved()
        {
            if (onDataRemoved != null)
            {
                onDataRemoved();
            }
        }

        private void Publish_OnOwnerDataChanged(long marchId)
        {
            if (onOwnerDataChanged != null)
            {
                onOwnerDataChanged(marchId);
            }
        }

        /// <summary>
        /// _AddMarch calls this on every indexing pass, not only the first, so handlers must
        /// tolerate repeated creates for one id.
        /// </summary>
        private void Publish_OnOwnerDataCreate(long marchId)
        {
            if (onOwnerDataCreate != null)
            {
                onOwnerDataCreate(marchId);
            }
            Publish_OnOwnerDataChanged(marchId);
        }

        private void Publish_OnOwnerDataUpdate(long marchId)
        {
            if (onOwnerDataUpdate != null)
            {
                onOwnerDataUpdate(marchId);
            }
            Publish_OnOwnerDataChanged(marchId);
        }

        private void Publish_OnOwnerDataRemove(long marchId)
        {
            if (onOwnerDataRemove != null)
            {
                onOwnerDataRemove(marchId);
            }
            Publish_OnOwnerDataChanged(marchId);
        }

        /// <summary>
        /// Unlike the other owner publishers, this one is not followed by a changed event.
        /// </summary>
        private void Publish_OnOwnerDataRemoved(long marchId)
        {
            if (onOwnerDataRemoved != null)
            {
                onOwnerDataRemoved(marchId);
            }
        }

        private void Publish_OnTargetDataChanged(long marchId)
        {
            if (onTargetDataChanged != null)
            {
                onTargetDataChanged(marchId);
            }
        }

        private void Publish_OnTargetDataCreate(long marchId)
        {
            if (onTargetDataCreate != null)
            {
                onTargetDataCreate(marchId);
            }
            Publish_OnTargetDataChanged(marchId);
        }

        private void Publish_OnTargetDataUpdate(long marchId)
        {
            if (onTargetDataUpdate != null)
            {
                onTargetDataUpdate(marchId);
            }
            Publish_OnTargetDataChanged(marchId);
        }

        private void Publish_OnTargetDataRemove(long marchId)
        {
            if (onTargetDataRemove != null)
            {
                onTargetDataRemove(marchId);
            }
            Publish_OnTargetDataChanged(marchId);
        }

        private void Publish_OnTargetDataRemoved(long marchId)
        {
            if (onTargetDataRemoved != null)
            {
                onTargetDataRemoved(marchId);
            }
        }

        #endregion

        #region DataOperation

        /// <summary>
        /// 新增资料
        /// </summary>
        /// <param name="orgData">原始资料</param>
        public bool Add(object orgData, long updateTime)
        {
            // Rejects null or non-Hashtable input, a zero key, an id in the done list and an id
            // already stored. Returns true only when a new march is stored and indexed.
            if (orgData == null)
                return false;

            Hashtable hashtable = orgData as Hashtable;
            if (hashtable == null)
                return false;

            // Reads the key from the "march_id" entry. A value of 0 means it is missing or
            // unparsable.
            long key = CheckKeyFromData(hashtable);
            if (key == 0)
                return false;

            if (_doneList.Contains(key))
                return false;

            if (_datas.ContainsKey(key))
                return false;

            MarchData data = new MarchData();

            if (data.Decode(hashtable, updateTime))
            {
                // Checks the id that Decode produced, which can differ from the key the march is
                // stored under.
                if (_datas.ContainsKey(data.marchId))
                {
                    return false;
                }
                else
                {
                    // A march that arrives already done is never stored. It is only recorded, so
                    // later updates for it are rejected as well.
                    if (data.state == MarchData.MarchState.done)
                    {
                        if (!_doneList.Contains(key))
                        {
                            _doneList.Add(key);
                        }
                        return false;
                    }
                    // Order matters: store first so Get works in handlers, then index (owner and
                    // target create events), then fire the general create.
                    _datas.Add(key, data);
                    _AddMarch(data);
                    Publish_OnDataCreate(key);

                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// A known id is re-decoded in place. If Decode returns false, no event fires and nothing
        /// changes. An unknown id goes to Add, which parses the same Hashtable again.
        /// </summary>
        private bool Update(object orgData, long updateTime)
        {
            if (orgData == null)
                return false;

            Hashtable hashtable = orgData as Hashtable;
            if (hashtable == null)
                return false;

            long key = CheckKeyFromData(hashtable);
            if (key == 0)
                return false;

            if (_doneList.Contains(key))
                return false;

            if (_datas.ContainsKey(key))
            {
                if (_datas[key].Decode(hashtable, updateTime))
                {

                    // Published before the done check, so listeners see the final decoded state
                    // before the march is removed.
                    Publish_OnDataUpdate(key);
                    if (_datas[key].state == MarchData.MarchState.done)
                    {
                        // Removal happens only when CheckUpdateTime accepts updateTime. Otherwise
                        // the done march stays stored and indexed.
                        Remove(key, updateTime);
                    }
                    else
                    {
                        // Re-indexing picks up changes to type, owner or target. For example, a
                        // type change moves the id into its new type bucket.
                        _AddMarch(_datas[key]);
                    }
                    return true;
                }

                return false;
            }

            return Add(orgData, updateTime);
        }
        /// <summary>
        /// Input that is not an ArrayList is ignored. Each element is handled on its own, and a
        /// rejected element does not stop the rest.
        /// </summary>
        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList array = orgDatas as ArrayList;
            if (array == null)
                return;

            for (int i = 0, size = array.Count; i < size; ++i)
            {
                Update(array[i], updateTime);
            }
        }
        /// <summary>
        /// Order: Dispose, general remove event, unindexing (owner and target remove events),
        /// deletion from _datas, record in the done list, then the removed event. The done-list
        /// entry blocks any later Add or Update for this id.
        /// </summary>
        private bool Remove(long id, long updateTime)
        {

            if (_datas.ContainsKey(id) && _datas[id].CheckUpdateTime(updateTime))
            {
                _datas[id].Dispose();
                Publish_OnDataRemove(id);
                _RemoveMarch(_datas[id]);
                _datas.Remove(id);

                if (!_doneList.Contains(id))
                    _doneList.Add(id);

                Publish_OnDataRemoved();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Each element is an id, converted through ToString and DatabaseTools.UpdateData. Ids that
        /// are not stored, or that fail CheckUpdateTime, are skipped inside Remove.
        /// </summary>
        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList array = orgDatas as ArrayList;
            if (array == null)
                return;

            for (int i = 0, size = array.Count; i < size; ++i)
            {
                long key = 0;
                DatabaseTools.UpdateData(array[i].ToString(), ref key);
                Remove(key, updateTime);
            }
        }

        /// <summary>
        /// Returns null for an unknown id, including ids already removed or recorded as done.
        /// </summary>
        public MarchData Get(long id)
        {
            if (_datas.ContainsKey(id))
                return _datas[id];
            return null;
        }
        /// <summary>
        /// Splits the user's marches into alliance and non-alliance lists, in id order, and returns
        /// one of them. Each call returns new lists.
        /// </summary>
        public List<MarchData> GetMarchListByUserId(long uid, bool isAcMarch = false)
        {
            List<MarchData> dataList = new List<MarchData>();
            List<MarchData> acMarchDataList = new List<MarchData>();
            foreach (KeyValuePair<long, MarchData> pair in _datas)
            {
                if (pair.Value.ownerUid != uid)
                {
                    continue;
                }
                if (pair.Value.IsAcMarch)
                {
                    acMarchDataList.Add(pair.Value);
                }
                else
                {
                    dataList.Add(pair.Value);
                }
            }
            if (isAcMarch)
            {
                return acMarchDataList;
            }
            return dataList;
        }

        /// <summary>
        /// Returns the internal bucket itself, not a copy, so changes by the caller alter the
        /// index.
        /// </summary>
        public List<long> GetOwnerListByType(MarchData.MarchType marchType)
        {
            return marchOwnerList[(int)marchType];
        }

        public List<long> GetTargetListByType(MarchData.MarchType marchType)
        {
            return marchTargetList[(int)marchType];
        }

        /// <summary>
        /// Scans the player's own market_reinforce marches for one whose target is uid.
        /// </summary>
        public bool IsTargetUserBeReinforced(long uid)
        {
            for (int i = 0, count = marchOwnerList[(int) MarchData.MarchType.market_reinforce].Count; i < count; i++)
            {
                // Relies on every id in the bucket still being stored. _RemoveMarch runs inside
                // each removal, which keeps that true.
                MarchData data = Get(marchOwnerList[(int) MarchData.MarchType.market_reinforce][i]);
                if (data.targetUid == uid)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region
        /// <summary>
        /// Three independent checks: a march can be indexed as owned, as targeting the player, and
        /// in othersMarch at once.
        /// </summary>
        private void _AddMarch(MarchData marchData)
        {
            if (marchData == null)
                return;
			// An id that is already indexed is removed from every bucket and added again under its
			// current type. The counter changes only on first entry.
			if (marchData.ownerUid == GameEngine.Instance.PlayerData.uid && marchData.type != MarchData.MarchType.rally_attack && marchData.type != MarchData.MarchType.gve_rally_attack && marchData.type != MarchData.MarchType.rab_rally_attack)
            {
                if (marchOwner.Contains(marchData.marchId))
                {
                    for (int i = 0; i < marchOwnerList.Count; i++)
                    {
                        if (marchOwnerList[i].Contains(marchData.marchId))
                        {
                            marchOwnerList[i].Remove(marchData.marchId);
                        }
                    }
                }
                else
                {
                    marchOwner.Add(marchData.marchId);
                    if (marchData.IsMarchTypeNeedCount)
                    {
                        _marchOwnerCount++;
                    }
                }
                marchOwnerList[(int)marchData.type].Add(marchData.marchId);
                Publish_OnOwnerDataCreate(marchData.marchId);
            }
            // Same re-bucketing as the owner branch, but no counter is kept for target marches.
            if (marchData.targetUid == GameEngine.Instance.PlayerData.uid && marchData.type != MarchData.MarchType.rally)
            {
                if (marchTarget.Contains(marchData.marchId))
                {
                    for (int i = 0; i < marchTargetList.Count; i++)
                    {
                        if (marchTargetList[i].Contains(marchData.marchId))
                        {
                            marchTargetList[i].Remove(marchData.marchId);
                        }
                    }
                }
                else
                {
                    marchTarget.Add(marchData.marchId);
                }
                marchTargetList[(int)marchData.type].Add(marchData.marchId);
                Publish_OnTargetDataCreate(marchData.marchId);
            }
            // Any march not owned by the local player goes here, including marches that target the
            // player. The Contains check stops duplicates on repeated updates.
            if (marchData.ownerUid != GameEngine.Instance.PlayerData.uid && marchData.ownerUid != GameEngine.Instance.PlayerData.uid)
            {
                if (!othersMarch.Contains(marchData.marchId))
                {
                    othersMarch.Add(marchData.marchId);
                }
            }
        }

        /// <summary>
        /// Uses the march's current type to pick the bucket, so it must run before the data object
        /// changes or leaves _datas.
        /// </summary>
        private void _RemoveMarch(MarchData marchData)
        {
            if (marchData == null)
                return;
            if (marchOwner.Contains(marchData.marchId))
            {
                Publish_OnOwnerDataRemove(marchData.marchId);
                marchOwner.Remove(marchData.marchId);
                marchOwnerList[(int)marchData.type].Remove(marchData.marchId);
                Publish_OnOwnerDataRemoved(marchData.marchId);
                if (marchData.IsMarchTypeNeedCount)
                {
                    _marchOwnerCount--;
                }
            }
            if (marchTarget.Contains(marchData.marchId))
            {
                Publish_OnTargetDataRemove(marchData.marchId);
                marchTarget.Remove(marchData.marchId);
                marchTargetList[(int)marchData.type].Remove(marchData.marchId);
                Publish_OnTargetDataRemoved(marchData.marchId);
            }
            if (othersMarch.Contains(marchData.marchId))
            {
                othersMarch.Remove(marchData.marchId);
            }
        }

        /// <summary>
        /// Collects city_attack and fortress_attack marches with checkAllianceId on either the
        /// owner or the target side. The result is sorted by startTime, earliest first.
        /// </summary>
        public List<MarchData> GetAttackMarchesByAllianceId(long checkAllianceId)
        {
            var attackMarches = new List<MarchData>();

            var iter = _datas.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                // Skips marches whose state shares no bit with the mask 8224.
                if (((int) iter.Current.state & 8224) <= 0)
                    continue;
                if ((iter.Current.ownerAllianceId == checkAllianceId &&
                     (iter.Current.type == DB.MarchData.MarchType.city_attack ||
                      iter.Current.type == DB.MarchData.MarchType.fortress_attack)) ||
                    (iter.Current.targetAllianceId == checkAllianceId &&
                     (iter.Current.type == DB.MarchData.MarchType.city_attack ||
                      iter.Current.type == DB.MarchData.MarchType.fortress_attack)))
                {
                    attackMarches.Add(iter.Current);
                }
            }
            // List.Sort is not stable, so marches with equal startTime may come out in any order.
            attackMarches.Sort((a, b) => a.startTime.CompareTo(b.startTime));

            return attackMarches;
        }

        /// <summary>
        /// Counts the ids in marchOwner, skipping missing data and the scouting or scoutReturning
        /// states. For example, 3 owned marches, one of them alliance and none scouting, give 3 for
        /// false and 1 for true. With false, alliance marches are counted too.
        /// </summary>
        public int GetUsedMarchSlotCount(bool isAcMarch = false)
        {
            int cnt = 0;
            int acCnt = 0;
            for (int i = 0; i < marchOwner.Count; i++)
            {
                MarchData data = DBManager.inst.DB_March.Get(marchOwner[i]);
                if (data == null ||
                    data.state == DB.MarchData.MarchState.scouting || data.state == DB.MarchData.MarchState.scoutReturning)
                {
                    continue;
                }
				if (data.IsAcMarch && isAcMarch)
				{
					acCnt += 1;
				}
				else
				{
					cnt ++;
				}
            }

            return isAcMarch ? acCnt : cnt;
        }

        /// <summary>
        /// Matches either the owner or the target alliance, but only in the kingdom of the player's
        /// city, taken from cityLocation.K.
        /// </summary>
        public List<MarchData> GetMarchesByAllianceIdInCurrentKingdom(long checkAllianceId)
        {
            var list = new List<MarchData>();
            var iter = _datas.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.worldId != PlayerData.inst.playerCityData.cityLocation.K)
                    continue;
                if (iter.Current.ownerAllianceId == checkAllianceId || iter.Current.targetAllianceId == checkAllianceId)
                {
                    list.Add(iter.Current);
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a new list on every access, in ascending id order. Changes to the list do not
        /// affect the store.
        /// </summary>
        public List<MarchData> Marches 
        { 
            get 
            {
                List<MarchData> list = new List<MarchData>();
                SortedDictionary<long, MarchData>.Enumerator it = _datas.GetEnumerator();
                while (it.MoveNext())
                {
                    list.Add(it.Current.Value);
                }
                return list;
            }
        }

        /// <summary>
        /// Returns reinforce marches aimed at uid that are marching or reinforcing. Other states
        /// are left out.
        /// </summary>
        public List<MarchData> GetReinforceByUid(long uid)
        {
            List<MarchData> list = new List<MarchData>();
            var iter = _datas.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.type == MarchData.MarchType.reinforce && iter.Current.targetUid == uid)
                {
                    if (iter.Current.state == MarchData.MarchState.marching ||
                        iter.Current.state == MarchData.MarchState.reinforcing)
                    {
                        list.Add(iter.Current);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Drops marches that do not involve the player. Attack and rally types are kept if the
        /// player's alliance is on either side, and reinforce types only if the owner is in it. The
        /// non-zero checks stop two alliance-less sides from matching.
        /// </summary>
        public void ClearThirdPartMarch()
        {
            List<long> list = new List<long>();
            var iter = _datas.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                MarchData data = iter.Current;
                if (data == null)
                {
                    continue;
                }
                if (data.ownerUid == PlayerData.inst.uid || data.targetUid == PlayerData.inst.uid)
                {
                    continue;
                }
                if (data.type == MarchData.MarchType.city_attack || data.type == MarchData.MarchType.encamp_attack ||
                    data.type == MarchData.MarchType.gather_attack || data.type == MarchData.MarchType.rally_attack ||
                    data.type == MarchData.MarchType.fortress_attack || data.type == MarchData.MarchType.temple_attack ||
                    data.type == MarchData.MarchType.wonder_attack || data.type == MarchData.MarchType.rally ||
                    data.type == MarchData.MarchType.gve_rally || data.type == MarchData.MarchType.gve_rally_attack)
                {
                    if ((data.ownerAllianceId != 0 && data.ownerAllianceId == PlayerData.inst.allianceId) ||
                        (data.targetAllianceId != 0 && data.targetAllianceId == PlayerData.inst.allianceId))
                    {
                        continue;
                    }
                }
                else if ((data.type == MarchData.MarchType.reinforce) ||
                    (data.type == MarchData.MarchType.temple_reinforce) || (data.type == MarchData.MarchType.wonder_reinforce) ||
                    (data.type == MarchData.MarchType.fortress_reinforce))
                {
                    if (data.ownerAllianceId != 0 && data.ownerAllianceId == PlayerData.inst.allianceId)
                    {
                        continue;
                    }
                }
                list.Add(data.marchId);
            }
            // Ids are collected first, because removing from a SortedDictionary while enumerating
            // it throws InvalidOperationException. Unlike Remove, there is no CheckUpdateTime test
            // and no done-list entry, so these marches can be added again later.
            for (int i = 0; i < list.Count; i++)
            {
                _datas[list[i]].Dispose();
                Publish_OnDataRemove(list[i]);
                _RemoveMarch(_datas[list[i]]);
                _datas.Remove(list[i]);
                Publish_OnDataRemoved();
            }
        }

        /// <summary>
        /// Keeps player marches, keeps marches with the player's alliance on either side when the
        /// player has one, and removes the rest unless CheckBlock places them near the area at
        /// left, top.
        /// </summary>
        public void ClearThirdPartMarch(long left, long top)
        {
            List<long> list = new List<long>();
            var iter = _datas.Values.GetEnumerator();
            while (iter.MoveNext())
            {
                MarchData data = iter.Current;
                if (data == null)
                {
                    continue;
                }
                if (data.ownerUid == PlayerData.inst.uid || data.targetUid == PlayerData.inst.uid)
                {
                    continue;
                }
                if (PlayerData.inst.allianceId == 0)
                {
                    if (!CheckBlock(data, left, top))
                        list.Add(data.marchId);
                }
                else
                {
                    if (data.ownerAllianceId != PlayerData.inst.allianceId && data.targetAllianceId != PlayerData.inst.allianceId)
                    {
                        if (!CheckBlock(data, left, top))
                            list.Add(data.marchId);
                    }
                }

            }
            for (int i = 0; i < list.Count; i++)
            {
                _datas[list[i]].Dispose();
                Publish_OnDataRemove(list[i]);
                _RemoveMarch(_datas[list[i]]);
                _datas.Remove(list[i]);
                Publish_OnDataRemoved();
            }
        }


        #region Block Utils
        /// <summary>
        /// The test area runs from one block before left and top to two blocks after them, so it is
        /// three blocks wide. For example, a width of 10 and left 100 give X in [90, 130). The
        /// march is near if either end is inside the area or if its path crosses either diagonal of
        /// the area.
        /// </summary>
        private bool CheckBlock(MarchData marchData, long left, long top)
        {
            long minX = left - (int)marchData.MapData.TilesPerBlock.x;
            long minY = top - (int)marchData.MapData.TilesPerBlock.y;
            long maxX = left + 2 * ((int)marchData.MapData.TilesPerBlock.x);
            long maxY = top + 2 * ((int)marchData.MapData.TilesPerBlock.y);
            if ((marchData.startLocation.X >= minX) && (marchData.startLocation.X < maxX) && (marchData.startLocation.Y >= minY) && (marchData.startLocation.Y < maxY)
                || (marchData.endLocation.X >= minX) && (marchData.endLocation.X < maxX) && (marchData.endLocation.Y >= minY) && (marchData.endLocation.Y < maxY))
                return true;
            bool ret_1 = CheckCross(marchData.startLocation.X, marchData.startLocation.Y, marchData.endLocation.X, marchData.endLocation.Y, minX, minY, maxX, maxY);
            bool ret_2 = CheckCross(marchData.startLocation.X, marchData.startLocation.Y, marchData.endLocation.X, marchData.endLocation.Y, minX, maxY, maxX, minY);
            return ret_1 || ret_2;
        }

        //判断两条线段是否相交
        private bool CheckCross(long a1x, long a1y, long a2x, long a2y, long b1x, long b1y, long b2x, long b2y)
        {
            // Straddle test: each segment's endpoints must lie on opposite sides of the other
            // segment, or on it. A product of 0 counts as touching.
            bool isCross = (Product(b1x - a1x, b1y - a1y, b2x - a1x, b2y - a1y) *
                Product(b1x - a2x, b1y - a2y, b2x - a2x, b2y - a2y) <= 0)
                && (Product(a1x - b1x, a1y - b1y, a2x - b1x, a2y - b1y) *
                Product(a1x - b2x, a1y - b2y, a2x - b2x, a2y - b2y) <= 0);
            return isCross;
        }
        
        /// <summary>
        /// Z-component of the 2D cross product of (x1, y1) and (x2, y2). For example, (1, 0) and
        /// (0, 1) give 1, and swapping the vectors gives -1.
        /// </summary>
        private long Product(long x1, long y1, long x2, long y2)
        {
            long product = (x1 * y2) - (y1 * x2);
            return product;
        }
        #endregion
        #endregion
        /// <summary>
        /// 显示资讯
        /// </summary>
        public void ShowInfo()
        {
            // Logs counts of stored, owned and targeted marches, per-type bucket sizes and every
            // done-list id to the Unity console.
            string str = "<color=blue>March Database Info </color>\n";

            str += "MarchData Count : " + _datas.Count + "\n";
            str += "Owner count : " + marchOwner.Count + "\n";
            str += "Target count : " + marchTarget.Count + "\n";
            for (int i = 0; i < MarchTypeCount; i++)
            {
                str += "March (" + ((MarchData.MarchType) i).ToString() + ") Owner: " + marchOwnerList[i].Count + "\n";
                str += "March (" + ((MarchData.MarchType) i).ToString() + ") Target: " + marchTargetList[i].Count + "\n";
            }
            
            str += "Done List : " + _doneList.Count + "\n";

            for (int i = 0; i < _doneList.Count; ++i)
            {
                str += "\t" + _doneList[i] + "\n";
            }
            Debug.Log(str);
        }

        /// <summary>
        /// 自数据内读取关键字
        /// </summary>
        /// <param name="orgData"></param>
        /// <returns></returns>
        private long CheckKeyFromData(object orgData)
        {
            // Accepts either a boxed long, passed through DatabaseTools.UpdateData, or a Hashtable
            // with a "march_id" entry. Returns 0 otherwise, and callers treat 0 as an invalid key.
            if (orgData == null) return 0;

            if (orgData is long)
            {
                long value = 0;
                DatabaseTools.UpdateData(orgData.ToString(), ref value);
                return value;
            }

            Hashtable hashtable = orgData as Hashtable;
            if (hashtable == null) return 0;

            {
                long value;
                if (long.TryParse(hashtable["march_id"].ToString(), out value))
                    return value;                    
            }
            
            return 0;
        }
    }
}
