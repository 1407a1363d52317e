/*
 * Keeps one verification record per player uid, built from server data given as ArrayLists of
 * Hashtables. UpdateDatas and RemoveDatas pass each list entry to Update or Remove. Those read the
 * uid first and use it as the dictionary key. Update decodes into an existing record in place, or
 * creates and stores a new one. Each change raises a specific event followed by onDataChanged, and
 * removal also raises the parameterless onDataRemoved once the entry is gone.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class OfflineVerificationData : BaseData
    {
        /// <summary>
        /// Hashtable keys read by Decode and by the uid lookups in OfflineVerificationDB.
        /// </summary>
        public class Params
        {
            public const string KEY = "suspect";
            public const string UID = "uid";
            public const string TYPE = "type";
            public const string CTIME = "ctime";
            public const string QID = "qid";
            public const string CSC = "csc";
        }
        
        public long uid;
        public long type;
        public long ctime;
        public string qid;
        public string csc;
        
        /// <summary>
        /// Fills the fields from a Hashtable by passing each one by ref to
        /// DatabaseTools.UpdateData; any other input, including null, leaves the record untouched.
        /// </summary>
        public void Decode(object data)
        {
            Hashtable orgData = data as Hashtable;
            if (orgData == null)
            {
                return;
            }
            DatabaseTools.UpdateData(orgData, Params.UID, ref uid);
            DatabaseTools.UpdateData(orgData, Params.TYPE, ref type);
            DatabaseTools.UpdateData(orgData, Params.CTIME, ref ctime);
            DatabaseTools.UpdateData(orgData, Params.QID, ref qid);
            DatabaseTools.UpdateData(orgData, Params.CSC, ref csc);
        }
    }
    
    public class OfflineVerificationDB
    {
        /// <summary>
        /// Records keyed by uid, one entry per uid, so a second Update for the same uid changes
        /// that record instead of adding another.
        /// </summary>
        private Dictionary<long, OfflineVerificationData> _datas = new Dictionary<long, OfflineVerificationData>();
        
        public event System.Action<OfflineVerificationData> onDataChanged;
        public event System.Action<OfflineVerificationData> onDataCreated;
        public event System.Action<OfflineVerificationData> onDataUpdated;
        public event System.Action<OfflineVerificationData> onDataReomve;
        public event System.Action onDataRemoved;

        private void Publish_onDataChanged(OfflineVerificationData data)
        {
            if (onDataChanged != null)
            {
                onDataChanged(data);
            }
        }
        
        /// <summary>
        /// Listeners get onDataCreated first, then onDataChanged with the same record.
        /// </summary>
        private void Publish_onDataCreated(OfflineVerificationData data)
        {
            if (onDataCreated != null)
            {
                onDataCreated(data);
            }
            
            Publish_onDataChanged(data);
        }
        
        private void Publish_onDataUpdated(OfflineVerificationData data)
        {
            if (onDataUpdated != null)
            {
                onDataUpdated(data);
            }
            
            Publish_onDataChanged(data);
        }
        
        /// <summary>
        /// Runs before the entry leaves the dictionary, so handlers of onDataReomve and
        /// onDataChanged can still Get the record.
        /// </summary>
        private void Publish_onDataRemove(OfflineVerificationData data)
        {
            if (onDataReomve != null)
            {
                onDataReomve(data);
            }
            
            Publish_onDataChanged(data);
        }
        
        private void Publish_onDataRemoved()
        {
            if (onDataRemoved != null)
            {
                onDataRemoved();
            }
        }

        /// <summary>
        /// Returns null when no record exists for the uid.
        /// </summary>
        public OfflineVerificationData Get(long uid)
        {
            OfflineVerificationData data = null;
            _datas.TryGetValue(uid, out data);

            return data;
        }
        
        /// <summary>
        /// Non-ArrayList input is ignored; each element goes to Update, which skips anything that
        /// is not a Hashtable.
        /// </summary>
        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList datas = orgDatas as ArrayList;
            if (datas == null)
            {
                return;
            }
            
            for (int i = 0, count = datas.Count; i < count; ++i)
            {
                Update(datas[i], updateTime);
            }
        }
        
        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList datas = orgDatas as ArrayList;
            if (datas == null)
            {
                return;
            }
            
            for (int i = 0, count = datas.Count; i < count; ++i)
            {
                Remove(datas[i], updateTime);
            }
        }
        
        private void Update(object orgData, long updateTime)
        {
            Hashtable data = orgData as Hashtable;
            if (data == null)
            {
                return;
            }
            
            // The uid is read before decoding because it decides whether an existing record is
            // reused or a new one is made.
            long uid = 0;
            DatabaseTools.UpdateData(data, OfflineVerificationData.Params.UID, ref uid);
            
            OfflineVerificationData _data = null;
            if (_datas.TryGetValue(uid, out _data))
            {
                // Decoding into the existing object means any reference a listener already holds
                // now shows the updated values.
                _data.Decode(data);
                
                Publish_onDataUpdated(_data);
            }
            else
            {
                _data = new OfflineVerificationData();
                
                _data.Decode(data);
                // Add is reached only when TryGetValue found no entry, so the key cannot already
                // exist.
                _datas.Add(uid, _data);

                Publish_onDataCreated(_data);
            }
        }
        
        private void Remove(object orgData, long updateTime)
        {
            Hashtable data = orgData as Hashtable;
            if (data == null)
            {
                return;
            }
            
            long uid = 0;
            DatabaseTools.UpdateData(data, OfflineVerificationData.Params.UID, ref uid);
            
            OfflineVerificationData _data = null;
            // Unknown uids are ignored and raise no events.
            if (_datas.TryGetValue(uid, out _data) == true)
            {
                Publish_onDataRemove(_data);
                _datas.Remove(uid);

                Publish_onDataRemoved();
            }
        }
    }
}
