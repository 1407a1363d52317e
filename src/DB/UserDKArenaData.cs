using System.Collections;

namespace DB
{
    /// <summary>
    /// A player's record in the dragon knight arena (table "user_dk_arena"), keyed by uid: the
    /// arena score.
    /// </summary>
    public class UserDKArenaData : BaseData
    {
        public long uid;
        public long score;

        public override bool Decode(Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = false;
            changed |= DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "score", ref score);
            return changed;
        }
    }

    public class DKArenaDB : BaseDB<UserDKArenaData>
    {
        protected override string KeyName
        {
            get { return "uid"; }
        }

        /// <summary>
        /// The player's own arena record; null before the player has one.
        /// </summary>
        public UserDKArenaData GetCurrentData()
        {
            return Get(PlayerData.inst.uid);
        }
    }
}
