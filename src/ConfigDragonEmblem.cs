using System.Collections.Generic;

/// <summary>
/// One level of a dragon emblem: the item that carries it, its kind (emblemType), quality and
/// level, the next level's row (nextLevelID, 0 at the last level) and the essence enhancing to it
/// costs, the essence smelting one gives, and up to three benefits, each unlocked at a dragon
/// skill level (benefitReqLevel_1..3). handbookID is 0 for levels the handbook does not list.
/// </summary>
public class DragonEmblemInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;

    [Config(Name = "item_id")]
    public long itemID;

    [Config(Name = "type")]
    public long emblemType;

    [Config(Name = "quality")]
    public int quality;

    [Config(Name = "level")]
    public int level;

    [Config(Name = "next_level_id")]
    public long nextLevelID;

    [Config(Name = "essence_req_to_next")]
    public long essenceReqToNext;

    [Config(Name = "essence_contain")]
    public long essenceContain;

    [Config(Name = "handbook_id")]
    public long handbookID;

    [Config(Name = "loc_name")]
    public string locName;

    [Config(Name = "image")]
    public string image;

    [Config(Name = "benefits", CustomParse = true, CustomType = typeof(Benefits))]
    public Benefits benefits = new Benefits();

    [Config(Name = "benefit_req_level_1")]
    public int benefitReqLevel_1;

    [Config(Name = "benefit_req_level_2")]
    public int benefitReqLevel_2;

    [Config(Name = "benefit_req_level_3")]
    public int benefitReqLevel_3;

    public string LocName
    {
        get { return Utils.XLAT(locName); }
    }

    public string ImagePath
    {
        get { return "Texture/ItemIcons/" + image; }
    }

    /// <summary>
    /// The frame of the emblem's quality.
    /// </summary>
    public string QualityImagePath
    {
        get { return "Texture/Equipment/frame_equipment_" + quality; }
    }

    /// <summary>
    /// The benefits in slot order (slot i unlocks at benefitReqLevel_(i+1)).
    /// </summary>
    public List<Benefits.BenefitValuePair> GetBenefits()
    {
        return benefits.GetBenefitsPairs(false);
    }
}

public class ConfigDragonEmblem : ConfigTable<DragonEmblemInfo>
{
    private Dictionary<long, DragonEmblemInfo> _byItemID = new Dictionary<long, DragonEmblemInfo>();

    public override void BuildDB(object res)
    {
        base.BuildDB(res);
        _byItemID.Clear();
        foreach (DragonEmblemInfo info in m_DataByInternalID.Values)
            _byItemID[info.itemID] = info;
    }

    public DragonEmblemInfo GetInfo(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The emblem an item carries; null for an item that is no emblem.
    /// </summary>
    public DragonEmblemInfo GetInfoByItemID(long itemID)
    {
        DragonEmblemInfo info;
        _byItemID.TryGetValue(itemID, out info);
        return info;
    }

    /// <summary>
    /// Every emblem level, in internal id order.
    /// </summary>
    public List<DragonEmblemInfo> GetInfoList()
    {
        return GetRows();
    }

    /// <summary>
    /// The emblem kinds there are, smallest first.
    /// </summary>
    public List<long> GetTypeList()
    {
        List<long> types = new List<long>();
        foreach (DragonEmblemInfo info in m_DataByInternalID.Values)
        {
            if (!types.Contains(info.emblemType))
                types.Add(info.emblemType);
        }
        types.Sort();
        return types;
    }

    /// <summary>
    /// The highest level an emblem of this quality reaches, 0 when there is none.
    /// </summary>
    public long GetMaxEnhanceLevel(int quality)
    {
        long max = 0;
        foreach (DragonEmblemInfo info in m_DataByInternalID.Values)
        {
            if (info.quality == quality && info.level > max)
                max = info.level;
        }
        return max;
    }
}
