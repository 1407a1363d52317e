/*
 * Keeps an in-memory set of bookmarks keyed by coordinate and raises events as batches of raw
 * records are applied to it. UpdateDatas and RemoveDatas take an ArrayList of records and handle
 * each one in list order. For each record, Bookmark.DecodeLocation picks the entry, which is then
 * decoded in place, created and added, or removed. The created, updated and remove events each
 * raise onDataChanged after their own event. onDataRemoved fires after the entry is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class BookmarkDB
    {
        /// <summary>
        /// Lookups build a new Coordinate from K, X and Y, so finding a stored entry depends on how
        /// Coordinate compares as a dictionary key.
        /// </summary>
        Dictionary<Coordinate, Bookmark> _datas = new Dictionary<Coordinate, Bookmark>();

        public event System.Action<Bookmark> onDataChanged;
        public event System.Action<Bookmark> onDataCreated;
        public event System.Action<Bookmark> onDataUpdated;
        public event System.Action<Bookmark> onDataReomve;
        public event System.Action onDataRemoved;

        public long GetMemorySize()
        {
            return DatabaseUtils.GetMemorySize(typeof(Bookmark), _datas.Count);
        }

        /// <summary>
        /// Hands out the live dictionary itself, so changes made through it raise none of the
        /// events below.
        /// </summary>
        public Dictionary<Coordinate, Bookmark> data
        {
            get { return _datas; }
        }

        private void Publish_onDataChanged(Bookmark bookmark)
        {
            if (null != onDataChanged)
                onDataChanged(bookmark);
        }

        /// <summary>
        /// The specific event fires before onDataChanged, so a listener on both sees the creation
        /// first.
        /// </summary>
        private void Publish_onDataCreated(Bookmark bookmark)
        {
            if (null != onDataCreated)
                onDataCreated(bookmark);

            Publish_onDataChanged(bookmark);
        }

        private void Publish_onDataUpdated(Bookmark bookmark)
        {
            if (null != onDataUpdated)
                onDataUpdated(bookmark);

            Publish_onDataChanged(bookmark);
        }

        private void Publish_onDataRemove(Bookmark bookmark)
        {
            if (null != onDataReomve)
                onDataReomve(bookmark);

            Publish_onDataChanged(bookmark);
        }

        /// <summary>
        /// Carries no bookmark because it is raised only once the entry has left the dictionary.
        /// </summary>
        private void Publish_onDataRemoved()
        {
            if (null != onDataRemoved)
                onDataRemoved();
        }

        // Index
        public Bookmark Get(Coordinate location)
        {
            return Get(location.K, location.X, location.Y);
        }

        public Bookmark Get(long k, long x, long y)
        {
            Coordinate location = new Coordinate();
            location.K = k;
            location.X = x;
            location.Y = y;

            Bookmark bookmark = null;
            // On a miss TryGetValue leaves bookmark null, so callers get null for an empty
            // coordinate.
            _datas.TryGetValue(location, out bookmark);
            return bookmark;
        }

        /// <summary>
        /// Anything that is not an ArrayList is ignored. Records are applied in order, so a later
        /// record for the same coordinate overwrites an earlier one.
        /// </summary>
        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList vecDatas = orgDatas as ArrayList;
            if (null == vecDatas)
                return;

            int length = vecDatas.Count;
            for (int i = 0; i < length; i++)
            {
                Update(vecDatas[i], updateTime);
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList vecDatas = orgDatas as ArrayList;
            if (null == vecDatas)
                return;

            int length = vecDatas.Count;
            for (int i = 0; i < length; i++)
            {
                Remove(vecDatas[i], updateTime);
            }
        }

        private void Update(object orgData, long updateTime)
        {
            if (null == orgData)
                return;

            // The location is read before any decoding so the code can choose between updating an
            // existing entry and creating a new one.
            Coordinate location = Bookmark.DecodeLocation(orgData);
            Bookmark bookmark = null;

            if (_datas.TryGetValue(location, out bookmark))
            {
                // The stored instance is decoded in place, so subscribers holding a reference to
                // it see the new values.
                bookmark.Decode(orgData);
                Publish_onDataUpdated(bookmark);
            }
            else
            {
                bookmark = new Bookmark();
                bookmark.Decode(orgData);
                // The new entry is keyed by the coordinate the full decode produced.
                _datas.Add(bookmark.coordinate, bookmark);
                Publish_onDataCreated(bookmark);
            }
        }

        /// <summary>
        /// A record with no matching entry is skipped and raises no event.
        /// </summary>
        private void Remove(object orgData, long updateTime)
        {
            if (null == orgData)
                return;

            Coordinate location = Bookmark.DecodeLocation(orgData);
            Bookmark bookmark = null;
            if (_datas.TryGetValue(location, out bookmark))
            {
                // The remove event fires while the bookmark is still stored, so handlers can still
                // look it up. onDataRemoved follows after the deletion.
                Publish_onDataRemove(bookmark);
                _datas.Remove(location);

                Publish_onDataRemoved();
            }
        }
    }
}
