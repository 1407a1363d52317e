using System.Collections.Generic;

/// <summary>
/// One battle of the Merlin trials: the trial group it belongs to (trial_id), the monster's icon
/// and the city prefab the battle is shown as on the trials map.
/// </summary>
public class MerlinTrialsMainInfo
{
    private const string ICON_PATH = "Texture/MerlinTrials/";
    private const string CITY_PATH = "Prefab/MerlinTrials/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "trial_id")]
    public int trialId;

    /// <summary>
    /// The level of its trial group the battle belongs to; a group's battles are fought level by
    /// level in internal id order.
    /// </summary>
    [Config(Name = "level")]
    public int level;

    [Config(Name = "icon")]
    public string icon;

    [Config(Name = "city_image")]
    public string cityImage;

    /// <summary>
    /// The mystery shop offers (internal ids) the battle opens; null when it opens none of its own.
    /// </summary>
    [Config(Name = "iap_list")]
    public List<long> iapList;

    public string IconPath
    {
        get { return ICON_PATH + icon; }
    }

    public string CityImagePath
    {
        get { return CITY_PATH + cityImage; }
    }

    /// <summary>
    /// The offers of iapList that the mystery shop table has; null when the battle names none.
    /// </summary>
    public List<MerlinTrialsShopSpecificInfo> MerlinTrialsIapInfoList
    {
        get
        {
            if (iapList == null)
                return null;
            List<MerlinTrialsShopSpecificInfo> list = new List<MerlinTrialsShopSpecificInfo>();
            for (int i = 0; i < iapList.Count; i++)
            {
                MerlinTrialsShopSpecificInfo info = ConfigManager.inst.DB_MerlinTrialsShopSpecific.Get(iapList[i]);
                if (info != null)
                    list.Add(info);
            }
            return list;
        }
    }
}

public class ConfigMerlinTrialsMain : ConfigTable<MerlinTrialsMainInfo>
{
    /// <summary>
    /// Null for an unknown battle.
    /// </summary>
    public MerlinTrialsMainInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// The battles of one trial group, in internal id order (the order they are fought in).
    /// </summary>
    public List<MerlinTrialsMainInfo> GetGroupBattles(int trialId)
    {
        List<MerlinTrialsMainInfo> rows = GetRows();
        List<MerlinTrialsMainInfo> list = new List<MerlinTrialsMainInfo>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].trialId == trialId)
                list.Add(rows[i]);
        }
        return list;
    }
}
