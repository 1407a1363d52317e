namespace DB
{
    /// <summary>
    /// The month cards of the players, keyed by uid.
    /// </summary>
    public class MonthCardDB : BaseDB<MonthCardData>
    {
        protected override string KeyName
        {
            get { return "uid"; }
        }
    }
}
