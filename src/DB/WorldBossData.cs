using System.Collections;

namespace DB
{
    /// <summary>
    /// A world boss standing on the map (table "world_boss", keyed by boss_id): which boss kind
    /// (configId, a row of the world boss config) it is.
    /// </summary>
    public class WorldBossData : BaseData
    {
        public long bossId;
        public long configId;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "boss_id", ref bossId);
            changed |= DatabaseTools.UpdateData(data, "config_id", ref configId);
            return changed;
        }
    }
}
