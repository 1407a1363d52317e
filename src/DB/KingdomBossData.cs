using System.Collections;

namespace DB
{
    /// <summary>
    /// A kingdom boss standing on the map (table "world_boss"): a world boss (configId also names a
    /// row of the kingdom boss config) with where it stands and the troops it has left.
    /// </summary>
    public class KingdomBossData : WorldBossData
    {
        public Coordinate Location;
        public long troops;

        public override bool Decode(Hashtable data, long updateTime)
        {
            // A row older than the one held changes nothing; the world boss part reads the ids.
            if (data == null || !CheckUpdateTime(updateTime))
                return false;
            bool changed = base.Decode(data, updateTime);
            changed |= DatabaseTools.UpdateData(data, "k", ref Location.K);
            changed |= DatabaseTools.UpdateData(data, "x", ref Location.X);
            changed |= DatabaseTools.UpdateData(data, "y", ref Location.Y);
            changed |= DatabaseTools.UpdateData(data, "troops", ref troops);
            return changed;
        }
    }

    public class KingdomBossDB : BaseDB<KingdomBossData>
    {
        protected override string KeyName
        {
            get { return "boss_id"; }
        }

        /// <summary>
        /// The boss standing on the tile, or null.
        /// </summary>
        public KingdomBossData GetDataByCoordinate(Coordinate location)
        {
            foreach (KingdomBossData data in _datas.Values)
            {
                if (data.Location.K == location.K && data.Location.X == location.X && data.Location.Y == location.Y)
                    return data;
            }
            return null;
        }
    }
}
