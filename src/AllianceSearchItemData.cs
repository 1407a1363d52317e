/*
 * Flat record for one alliance in search results, filled either from a server reply hashtable or
 * from a local AllianceData. Both paths store a gift level rather than raw points by converting
 * through DB_Gift_Level.
 */
using System.Collections;
using UnityEngine;

public class AllianceSearchItemData
{
	public long allianceID;
	public long symbolCode;
	public string tag;
	public string name;
	public long power;
	public long memberCount;
	public long memberLimit;
	public long giftLevel;
	public string language;
    public long powerLimit;
	public long level;
    public bool isPrivate;
    public string creatorName;
    public long creatorPortrait;
    public long creatorLordTitleId;

	public void Decode(object data)
	{
		Hashtable hashtable = data as Hashtable;
		// Each field is read from its key in the reply, and some key names differ from the field
		// names: "acronym" fills tag and "member_max" fills memberLimit.
		DB.DatabaseTools.UpdateData (hashtable, "alliance_id", ref this.allianceID);
		DB.DatabaseTools.UpdateData (hashtable, "name", ref this.name);
		DB.DatabaseTools.UpdateData (hashtable, "acronym", ref this.tag);
		DB.DatabaseTools.UpdateData (hashtable, "language", ref this.language);
		DB.DatabaseTools.UpdateData (hashtable, "symbol_code", ref this.symbolCode);
		DB.DatabaseTools.UpdateData (hashtable, "power", ref this.power);
		DB.DatabaseTools.UpdateData (hashtable, "member_count", ref this.memberCount);
		DB.DatabaseTools.UpdateData (hashtable, "member_max", ref this.memberLimit);
		DB.DatabaseTools.UpdateData (hashtable, "gift_points", ref this.giftLevel);
		// gift_points is read into giftLevel first and then replaced by the level those points
		// reach.
		this.giftLevel = ConfigManager.inst.DB_Gift_Level.GetLevelByPoints(this.giftLevel);
        DB.DatabaseTools.UpdateData(hashtable, "power_limit", ref this.powerLimit);
		DB.DatabaseTools.UpdateData (hashtable, "level", ref this.level);
		// is_private arrives as a number, and only 1 means private; 0 or 2 both give false.
		long isPrivate = 0;
		DB.DatabaseTools.UpdateData(hashtable, "is_private", ref isPrivate);
        this.isPrivate = isPrivate == 1;
        DB.DatabaseTools.UpdateData(hashtable, "creator_name", ref this.creatorName);
        DB.DatabaseTools.UpdateData(hashtable, "creator_portrait", ref this.creatorPortrait);
        DB.DatabaseTools.UpdateData(hashtable, "creator_lord_title", ref this.creatorLordTitleId);
	}
    /// <summary>
    /// The local path leaves creatorPortrait and creatorLordTitleId untouched and takes creatorName
    /// from the user record for creatorId.
    /// </summary>
    public void Decode(DB.AllianceData allianceData)
    {
        this.allianceID = allianceData.allianceId;
        this.name = allianceData.allianceName;
        this.tag = allianceData.allianceAcronym;
        this.language = allianceData.language;
        this.symbolCode = allianceData.allianceSymbolCode;
        this.power = allianceData.power;
        this.memberCount = allianceData.memberCount;
        this.memberLimit = allianceData.memberMax;
        // The points are cast to int before the level lookup.
        this.giftLevel = ConfigManager.inst.DB_Gift_Level.GetLevelByPoints((int)allianceData.giftPoints);
        this.powerLimit = allianceData.powerLimit;
        this.level = allianceData.allianceLevel;
        this.isPrivate = allianceData.isPirvate;
        this.creatorName = DB.DBManager.inst.DB_User.Get(allianceData.creatorId).userName;
    }
}
