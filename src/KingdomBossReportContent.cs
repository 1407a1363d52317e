/*
 * Plain data shape of the kingdom boss attack report, filled by deserializing JSON, so field names
 * have to match the payload keys. Coordinates arrive as strings.
 */

public class KingdomBossReportContent
{
    public KingdomBossReportAttacker attacker;
    public KingdomBossReportDefender defender;
}

/// <summary>
/// The player who attacked the boss.
/// </summary>
public class KingdomBossReportAttacker
{
    public string k;
    public string x;
    public string y;
    public long uid;
    public string name;
    public string acronym;
    public string portrait;
    public string icon;
    public int lord_title;
    public long start_total_troops;
    public long kill_total_troops;

    public string fullname
    {
        get
        {
            if (acronym != null)
            {
                return string.Format("({0}){1}", acronym, name);
            }
            return name;
        }
    }

    public string site
    {
        get { return string.Format("K: {0} X: {1} Y: {2}", k, x, y); }
    }
}

/// <summary>
/// The boss; uid is its kingdom boss config id.
/// </summary>
public class KingdomBossReportDefender
{
    public string k;
    public string x;
    public string y;
    public long uid;
    public long start_total_troops;
    public long end_total_troops;
    public long original_total_troops;

    public string site
    {
        get { return string.Format("K: {0} X: {1} Y: {2}", k, x, y); }
    }
}
