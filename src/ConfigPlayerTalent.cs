using System.Collections.Generic;

/// <summary>
/// One level of a lord talent. A talent tree node (talent_tree_internal_id) has one row per level;
/// tier is its advance mark (-1 none, 0 base, 1.. roman numeral). The row gives its benefits, the
/// talents that must be owned first (requirements) and, for an active skill, how long it lasts
/// (active_time, seconds), its value and its cooldown (cd_time, seconds).
/// </summary>
public class PlayerTalentInfo
{
    private const string TEXTURE_PATH = "Texture/Talent/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "talent_tree_internal_id")]
    public long talentTreeInternalId;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "tier")]
    public int tier;

    [Config(Name = "image")]
    public string image;

    [Config(Name = "loc_name_id")]
    public string locNameId;

    [Config(Name = "loc_description_id")]
    public string description;

    [Config(Name = "active_time")]
    public long activeTime;

    [Config(Name = "active_value")]
    public string activeValue;

    [Config(Name = "cd_time")]
    public long cdTime;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefit = new Benefits();

    [Config(Name = "requirements", CustomParse = true, CustomType = typeof(Requirements))]
    public Requirements requirements = new Requirements();

    // Highest level of this talent's tree node, set when the table is built.
    public int maxLevel;

    public string Loc_name
    {
        get { return Utils.XLAT(locNameId); }
    }

    public string imagePath
    {
        get { return TEXTURE_PATH + image; }
    }

    public long ActiveTimeInMinutes
    {
        get { return activeTime / 60; }
    }

    public long CdTimeInHour
    {
        get { return cdTime / 3600; }
    }
}

public class ConfigPlayerTalent : ConfigTalentTable<PlayerTalentInfo>
{
    protected override long TreeId(PlayerTalentInfo info)
    {
        return info.talentTreeInternalId;
    }

    protected override int Level(PlayerTalentInfo info)
    {
        return info.level;
    }

    protected override void SetMaxLevel(PlayerTalentInfo info, int maxLevel)
    {
        info.maxLevel = maxLevel;
    }

    /// <summary>
    /// Null for an unknown talent.
    /// </summary>
    public PlayerTalentInfo GetPlayerTalentInfo(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The level of a talent tree node the player owns on the talent page in use; null when the
    /// node has no level yet.
    /// </summary>
    public override PlayerTalentInfo GetCurrentLevelTalentByTalentTreeId(long talentTreeId)
    {
        PlayerTalentInfo result = null;
        foreach (PlayerTalentInfo info in m_DataByInternalID.Values)
        {
            if (info.talentTreeInternalId == talentTreeId && (result == null || info.level > result.level)
                && DB.DBManager.inst.DB_Talent.IsInCurrentGroup(info.internalId))
                result = info;
        }
        return result;
    }

    /// <summary>
    /// What a talent tree node needs before its first level can be learned: the requirements of its
    /// level 1 row; null when the node has no rows.
    /// </summary>
    public Requirements GetRequirementsByTalentTreeId(long talentTreeId)
    {
        PlayerTalentInfo first = null;
        foreach (PlayerTalentInfo info in m_DataByInternalID.Values)
        {
            if (info.talentTreeInternalId == talentTreeId && (first == null || info.level < first.level))
                first = info;
        }
        return first != null ? first.requirements : null;
    }

    /// <summary>
    /// True when the player owns every talent the node requires (a node with no requirements is
    /// always open).
    /// </summary>
    public bool IsTalentTreeRequirementsComplete(long talentTreeId)
    {
        Requirements requirements = GetRequirementsByTalentTreeId(talentTreeId);
        if (requirements == null || requirements.requires == null)
            return true;
        foreach (string key in requirements.requires.Keys)
        {
            long talentId = 0;
            DB.DatabaseTools.UpdateData(key, ref talentId);
            if (!DB.DBManager.inst.DB_Talent.IsTalentOwned(talentId))
                return false;
        }
        return true;
    }
}
