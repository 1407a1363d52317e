using System.Collections.Generic;

/// <summary>
/// One level of a dragon knight talent. A talent tree node (talent_tree_internal_id) has one row
/// per level; tier is its advance mark (-1 none, 0 base, 1.. roman numeral). An active talent is a
/// battle skill of active_type: it costs mana_cost, uses magic_type ("physics" or a magic school),
/// hits active_target ("myself", "single", "splash") with active_effect (comma list of "damage",
/// "heal", "rebound"), whose numbers are active_value_1..3, and may put buff_id on for
/// active_buff_round rounds.
/// </summary>
public class DragonKnightTalentInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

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
    public string locDescriptionId;

    [Config(Name = "active_type")]
    public int activeType;

    [Config(Name = "magic_type")]
    public string magicType;

    [Config(Name = "active_target")]
    public string activeTarget;

    [Config(Name = "active_effect")]
    public string activeEffect;

    [Config(Name = "active_value_1")]
    public float activeValue1;

    [Config(Name = "active_value_2")]
    public float activeValue2;

    [Config(Name = "active_value_3")]
    public float activeValue3;

    [Config(Name = "mana_cost")]
    public int manaCost;

    [Config(Name = "buff_id")]
    public long buffId;

    [Config(Name = "active_buff_round")]
    public int activeBuffRound;

    // The talents that must be owned before this level can be learned.
    [Config(Name = "requirements", CustomParse = true, CustomType = typeof(Requirements))]
    public Requirements requirements = new Requirements();

    // Highest level of this talent's tree node, set when the table is built.
    public int maxLevel;

    public string LocName
    {
        get { return Utils.XLAT(locNameId); }
    }

    public string LocDescription
    {
        get { return Utils.XLAT(locDescriptionId); }
    }

    public string imagePath
    {
        get { return "Texture/DragonKnight/Skills/" + image; }
    }

    public bool IsMyself()
    {
        return activeTarget == "myself";
    }

    public bool IsSplash()
    {
        return activeTarget == "splash";
    }

    public bool IsHeal()
    {
        return HasEffect("heal");
    }

    public bool HasDamge()
    {
        return HasEffect("damage");
    }

    public bool HasRebound()
    {
        return HasEffect("rebound");
    }

    private bool HasEffect(string effect)
    {
        if (string.IsNullOrEmpty(activeEffect))
            return false;
        return System.Array.IndexOf(activeEffect.Split(','), effect) >= 0;
    }
}

public class ConfigDragonKnightTalent : ConfigTalentTable<DragonKnightTalentInfo>
{
    protected override long TreeId(DragonKnightTalentInfo info)
    {
        return info.talentTreeInternalId;
    }

    protected override int Level(DragonKnightTalentInfo info)
    {
        return info.level;
    }

    protected override void SetMaxLevel(DragonKnightTalentInfo info, int maxLevel)
    {
        info.maxLevel = maxLevel;
    }

    public DragonKnightTalentInfo GetDragonKnightTalentInfo(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The active skills of one type, in internal id order.
    /// </summary>
    public List<DragonKnightTalentInfo> GetDragonKnightActiveSkillsByType(int activeType)
    {
        return GetRows().FindAll(info => info.activeType == activeType);
    }

    /// <summary>
    /// The highest level of a talent tree node the dragon knight has learned; null when the node
    /// has no level yet.
    /// </summary>
    public override DragonKnightTalentInfo GetCurrentLevelTalentByTalentTreeId(long talentTreeId)
    {
        DragonKnightTalentInfo result = null;
        foreach (DragonKnightTalentInfo info in m_DataByInternalID.Values)
        {
            if (info.talentTreeInternalId == talentTreeId && (result == null || info.level > result.level)
                && DB.DBManager.inst.DB_DragonKnightTalent.Get(info.internalId) != null)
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
        DragonKnightTalentInfo first = null;
        foreach (DragonKnightTalentInfo info in m_DataByInternalID.Values)
        {
            if (info.talentTreeInternalId == talentTreeId && (first == null || info.level < first.level))
                first = info;
        }
        return first != null ? first.requirements : null;
    }

    /// <summary>
    /// True when the knight owns every talent the node requires (a node with no requirements is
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
            if (!DB.DBManager.inst.DB_DragonKnightTalent.IsTalentOwned(talentId))
                return false;
        }
        return true;
    }
}
