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

        public override bool Decode(System.Collections.Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            return DatabaseTools.UpdateData(data, "uid", ref uid);
        }
    }

    public class DragonDB : BaseDB<DragonData>
    {
        protected override string KeyName
        {
            get { return "uid"; }
        }
    }

    /// <summary>
    /// The dragon that marches with troops, as the march view shows it.
    /// </summary>
    public class DragonInfo
    {
        public int level;
        public DragonData.Tendency tendency;
    }
}
