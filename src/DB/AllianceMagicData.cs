using System.Collections;

namespace DB
{
    /// <summary>
    /// A spell an alliance temple is casting or has cast (table "alliance_magic"): which temple
    /// spell it is (ConfigId, the internal id of DB_TempleSkill) and its state ("charging" while
    /// it powers up, "releasing" once it is cast).
    /// </summary>
    public class AllianceMagicData : BaseData
    {
        public struct Params
        {
            public const string KEY = "alliance_magic";
            public const string MAGIC_ID = "magic_id";
            public const string CONFIG_ID = "config_id";
            public const string STATE = "state";
        }

        public long MagicId;
        public long ConfigId;
        public string CurrentState = string.Empty;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, Params.MAGIC_ID, ref MagicId);
            changed |= DatabaseTools.UpdateData(data, Params.CONFIG_ID, ref ConfigId);
            changed |= DatabaseTools.UpdateData(data, Params.STATE, ref CurrentState);
            return changed;
        }
    }

    public class AllianceMagicDB : BaseDB<AllianceMagicData>
    {
        protected override string KeyName
        {
            get { return AllianceMagicData.Params.MAGIC_ID; }
        }
    }
}
