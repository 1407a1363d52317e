/*
 * Reads alliance fortress territory rows into ZoneBorderData objects keyed by building id, and
 * tells which tiles they cover. ZoneBorderDB stores the rows through BaseDB and finds an
 * alliance's borders by scanning every loaded row. It passes BaseDB's create and update notices on
 * to its two events, looking the row up again by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The territory of an alliance fortress (table "zone_border"): the square of tiles within
    /// Range of the fortress's tile, in its kingdom.
    /// </summary>
    public class ZoneBorderData : BaseData
    {
        public struct Params
        {
            public const string KEY = "zone_border";
            public const string BUILDING_ID = "building_id";
            public const string ALLIANCE_ID = "alliance_id";
            public const string RANGE = "range";
        }

        public long BuildingId;
        public long AllianceId;
        public int Range;
        public Coordinate Location;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            // The |= operator does not short-circuit, so every key is still read after an earlier
            // one has already reported a change.
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, Params.BUILDING_ID, ref BuildingId);
            changed |= DatabaseTools.UpdateData(data, Params.ALLIANCE_ID, ref AllianceId);
            changed |= DatabaseTools.UpdateData(data, Params.RANGE, ref Range);
            // The fortress's own tile comes from the k, x and y keys of the same row.
            changed |= DatabaseTools.UpdateData(data, "k", ref Location.K);
            changed |= DatabaseTools.UpdateData(data, "x", ref Location.X);
            changed |= DatabaseTools.UpdateData(data, "y", ref Location.Y);
            return changed;
        }

        /// <summary>
        /// Whether the tile lies in the territory: same kingdom, at most Range tiles away on each
        /// axis.
        /// </summary>
        public bool Contains(Coordinate location)
        {
            // A range of 2 around a fortress at (100,100) covers the 5 by 5 square from (98,98) to
            // (102,102). So (102,98) is inside and (103,100) is outside.
            return location.K == Location.K
                && Math.Abs(location.X - Location.X) <= Range
                && Math.Abs(location.Y - Location.Y) <= Range;
        }
    }

    public class ZoneBorderDB : BaseDB<ZoneBorderData>
    {
        public event Action<ZoneBorderData> onCreated;
        public event Action<ZoneBorderData> onUpdated;

        protected override string KeyName
        {
            get { return ZoneBorderData.Params.BUILDING_ID; }
        }

        /// <summary>
        /// Builds a new list on each call, in the stored dictionary's order. An alliance with no
        /// fortress gets an empty list.
        /// </summary>
        public List<ZoneBorderData> GetZoneBordersByAllianceID(long allianceId)
        {
            List<ZoneBorderData> borders = new List<ZoneBorderData>();
            foreach (ZoneBorderData border in _datas.Values)
            {
                if (border.AllianceId == allianceId)
                    borders.Add(border);
            }
            return borders;
        }

        /// <summary>
        /// Handlers receive the stored row found by Get, not the raw decoded table.
        /// </summary>
        protected override void OnDataCreated(long id)
        {
            if (onCreated != null)
                onCreated(Get(id));
        }

        protected override void OnDataUpdated(long id)
        {
            if (onUpdated != null)
                onUpdated(Get(id));
        }
    }
}
