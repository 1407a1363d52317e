namespace DB
{
    /// <summary>
    /// A player's hero (table "hero"), keyed by the player's uid.
    /// </summary>
    public class HeroData : BaseData
    {
        public long uid;

        public override bool Decode(System.Collections.Hashtable data, long updateTime)
        {
            if (!base.Decode(data, updateTime))
                return false;
            return DatabaseTools.UpdateData(data, "uid", ref uid);
        }
    }

    public class HeroDB : BaseDB<HeroData>
    {
        protected override string KeyName
        {
            get { return "uid"; }
        }
    }
}
