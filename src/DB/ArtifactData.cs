using System;

namespace DB
{
    /// <summary>
    /// An artifact held in a kingdom (table "artifact"): which artifact, in which world, who holds
    /// it and until when it is protected from being taken.
    /// </summary>
    public class ArtifactData : BaseData
    {
        public long id;
        public long WorldId;
        public long ArtifactId;
        public long OwnerUid;
        public long ProtectedEndTime;

        /// <summary>
        /// Seconds of protection left, 0 once it ran out.
        /// </summary>
        public long ProtectedLeftTime
        {
            get { return Math.Max(ProtectedEndTime - NetServerTime.inst.ServerTimestamp, 0); }
        }

        public override bool Decode(System.Collections.Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "id", ref id);
            changed |= DatabaseTools.UpdateData(data, "world_id", ref WorldId);
            changed |= DatabaseTools.UpdateData(data, "artifact_id", ref ArtifactId);
            changed |= DatabaseTools.UpdateData(data, "uid", ref OwnerUid);
            changed |= DatabaseTools.UpdateData(data, "protected_end_time", ref ProtectedEndTime);
            return changed;
        }
    }

    public class ArtifactDB : BaseDB<ArtifactData>
    {
        protected override string KeyName
        {
            get { return "id"; }
        }

        /// <summary>
        /// The first held artifact that matches; null when none does.
        /// </summary>
        public ArtifactData Find(Predicate<ArtifactData> match)
        {
            foreach (ArtifactData data in _datas.Values)
            {
                if (match(data))
                    return data;
            }
            return null;
        }

        /// <summary>
        /// The artifact as held in a world; null when nobody there holds it.
        /// </summary>
        public ArtifactData GetArtifactData(long worldId, long artifactId)
        {
            foreach (ArtifactData data in _datas.Values)
            {
                if (data.WorldId == worldId && data.ArtifactId == artifactId)
                    return data;
            }
            return null;
        }
    }
}
