using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// A table of the player's data whose rows are keyed by a number column (KeyName). The server
    /// sends rows as an ArrayList of Hashtables; a row with a new key is added, one with a known
    /// key updates that row in place, so holders of a row see the change.
    /// </summary>
    public abstract class BaseDB<T> where T : BaseData, new()
    {
        protected Dictionary<long, T> _datas = new Dictionary<long, T>();

        protected abstract string KeyName { get; }

        public T Get(long id)
        {
            T data;
            _datas.TryGetValue(id, out data);
            return data;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
                Update(rows[i] as Hashtable, updateTime);
        }

        private void Update(Hashtable row, long updateTime)
        {
            long key = 0;
            if (row == null || !DatabaseTools.UpdateData(row, KeyName, ref key))
                return;
            T data;
            bool created = !_datas.TryGetValue(key, out data);
            if (created)
            {
                data = new T();
                _datas.Add(key, data);
            }
            if (!data.Decode(row, updateTime))
                return;
            if (created)
                OnDataCreated(key);
            else
                OnDataUpdated(key);
            OnDataChanged(key);
        }

        /// <summary>
        /// orgDatas: the rows (or bare ids) of the rows that are gone. A row is taken out unless the
        /// table holds newer data of it; OnDataRemoved then tells the table's listeners.
        /// </summary>
        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                long key = 0;
                Hashtable row = rows[i] as Hashtable;
                if (row != null ? !DatabaseTools.UpdateData(row, KeyName, ref key) : !DatabaseTools.UpdateData(rows[i], ref key))
                    continue;
                T data = Get(key);
                if (data == null || !data.CheckUpdateTime(updateTime))
                    continue;
                _datas.Remove(key);
                OnDataRemoved(key, data);
            }
        }

        /// <summary>
        /// Called after a row was taken out by RemoveDatas.
        /// </summary>
        protected virtual void OnDataRemoved(long id, T data)
        {
        }

        /// <summary>
        /// Called after a new row was added, before OnDataChanged.
        /// </summary>
        protected virtual void OnDataCreated(long id)
        {
        }

        /// <summary>
        /// Called after a known row changed, before OnDataChanged.
        /// </summary>
        protected virtual void OnDataUpdated(long id)
        {
        }

        /// <summary>
        /// Called after a row was added or changed.
        /// </summary>
        protected virtual void OnDataChanged(long id)
        {
        }
    }
}
