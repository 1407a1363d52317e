/*
 * Plain data shapes for the alliance boss attack report, filled by deserializing JSON, so field
 * names have to match the payload keys. AllianceBossReportContent holds the report site, the rally
 * leader, each member's troops and the boss's troop totals, and the read-only properties format
 * those fields for display.
 */
using System.Collections.Generic;

public class AllianceBossReport
{
    public AllianceBossReportContent data;
}

public class AllianceBossReportContent
{
    public string k;
    public string x;
    public string y;
	public string site
	{
		get
		{
			return string.Format("K: {0} X: {1} Y: {2}", k, x, y);
		}
	}

    public MemberLeader attacker;
    public List<MemberDetail> attacker_troop_detail;
    public BossDetail defender;
}

public class MemberLeader
{
    public string k;
    public string x;
    public string y;
    public string name;
    public string acronym;
	public string fullname
	{
		get
		{
			// A null acronym gives just the name; e.g. acronym "ABC" and name "Knight" give
			// "(ABC)Knight", while an empty acronym still gives "()Knight".
			if (acronym != null)
			{
				return string.Format("({0}){1}", acronym, name);
			}
			return name;
		}
	}
	public string site
	{
		get
		{
			return string.Format("K: {0} X: {1} Y: {2}", k, x, y);
		}
	}
    public string portrait;
	public string icon;
	public int lord_title;
}

public class MemberDetail
{
    public string k;
    public string x;
    public string y;

    public string uid;
    public string name;
    public string acronym;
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
		get
		{
			return string.Format("K: {0} X: {1} Y: {2}", k, x, y);
		}
	}
    public string portrait;
	public string icon;
	public int lord_title;
    public long start_troops;
    public long kill_troops;
}

public class BossDetail
{
    public string name;
    public string portrait;
    public long start_total_troops;
    public long end_total_troops;
    public long original_total_troops;
    public long uid;

    /// <summary>
    /// Troops lost in this fight, as text; e.g. start 1000 and end 600 give "400".
    /// </summary>
    public string hpreduced { get { return (start_total_troops - end_total_troops).ToString();} }
    public string hpremained { get { return end_total_troops.ToString(); } }

}
