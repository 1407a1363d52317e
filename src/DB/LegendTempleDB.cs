namespace DB
{
    /// <summary>
    /// The players' legend temples, keyed by uid.
    /// </summary>
    public class LegendTempleDB : BaseDB<LegendTempleData>
    {
        protected override string KeyName
        {
            get { return "uid"; }
        }
    }
}
