namespace DB
{
    /// <summary>
    /// A player's dragon (table "dragon"), keyed by the player's uid; a player without a row has
    /// not hatched one yet.
    /// </summary>
    public class DragonData : BaseData
    {
        /// <summary>
        /// The dragon's bent, sent by the server as a number; the code names none of the values.
        /// </summary>
        public enum Tendency
        {
        }

        public long uid;
        public string Name = string.Empty;
        public int Level;
        public long Xp;
        public Tendency tendency;
        // The tendency's boost as a fraction (0.25 for 25%).
        public float TendencyBonus;
        // The march the dragon is on, 0 when it is at home.
        public long MarchId;
        // The job of the phantom dragon while one is summoned, else 0.
        public long PhantomJobID;
        // The emblem item in each emblem slot, 0 for an empty slot.
        public long[] EmblemItemIDList = new long[0];
        // The skill group set in each open skill slot, 0 for an empty slot.
        public long[] SkillGroupIDList = new long[0];

        public long Uid
        {
            get { return uid; }
        }

        public override bool Decode(System.Collections.Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            bool changed = DatabaseTools.UpdateData(data, "uid", ref uid);
            changed |= DatabaseTools.UpdateData(data, "name", ref Name);
            changed |= DatabaseTools.UpdateData(data, "level", ref Level);
            changed |= DatabaseTools.UpdateData(data, "xp", ref Xp);
            int tendencyValue = (int)tendency;
            if (DatabaseTools.UpdateData(data, "tendency", ref tendencyValue))
            {
                tendency = (Tendency)tendencyValue;
                changed = true;
            }
            changed |= DatabaseTools.UpdateData(data, "tendency_bonus", ref TendencyBonus);
            changed |= DatabaseTools.UpdateData(data, "march_id", ref MarchId);
            changed |= DatabaseTools.UpdateData(data, "phantom_job_id", ref PhantomJobID);
            changed |= UpdateIDList(data, "emblems", ref EmblemItemIDList);
            changed |= UpdateIDList(data, "skills", ref SkillGroupIDList);
            return changed;
        }

        static bool UpdateIDList(System.Collections.Hashtable data, string key, ref long[] list)
        {
            System.Collections.ArrayList ids = null;
            if (!DatabaseTools.UpdateData(data, key, ref ids))
                return false;
            list = new long[ids.Count];
            for (int i = 0; i < ids.Count; i++)
                DatabaseTools.UpdateData(ids[i], ref list[i]);
            return true;
        }
    }

    public class DragonDB : BaseDB<DragonData>
    {
        /// <summary>
        /// Gets the uid of the dragon's owner when a dragon was added or changed.
        /// </summary>
        public event System.Action<long> onDataChanged;

        protected override void OnDataChanged(long id)
        {
            if (onDataChanged != null)
                onDataChanged(id);
        }

        protected override string KeyName
        {
            get { return "uid"; }
        }

        /// <summary>
        /// The dragons by their owner's uid.
        /// </summary>
        public System.Collections.Generic.Dictionary<long, DragonData> Datas
        {
            get { return _datas; }
        }
    }

    /// <summary>
    /// The dragon that marches with troops, as the march view shows it.
    /// </summary>
    public class DragonInfo
    {
        [Config(Name = "level")]
        public int level;
        public DragonData.Tendency tendency;
        /// <summary>
        /// Whether the dragon marches with the troops (an attack show draws it only then).
        /// </summary>
        public bool isDragonIn;
        /// <summary>
        /// When a phantom dragon's loan ends; 0 for the player's own dragon.
        /// </summary>
        public long phantomEndTime;
    }
}
