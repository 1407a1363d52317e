using System.Collections.Generic;

/// <summary>
/// A package of the anniversary sale: the store package it sells, how often it can be bought and
/// its poster.
/// </summary>
public class AnniversaryIapMainInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "iap_package_id")]
    public string iapPackageId;

    [Config(Name = "buy_max")]
    public int BuyMax;

    [Config(Name = "icon")]
    public string icon;

    /// <summary>
    /// The package's name key; Name is its text.
    /// </summary>
    [Config(Name = "name")]
    public string name;

    /// <summary>
    /// The store group the purchase is reported under.
    /// </summary>
    [Config(Name = "group_name")]
    public string IapGroupName;

    /// <summary>
    /// The sale tab the package is listed under (1, 2...), its place within the tab and the tab's
    /// name key.
    /// </summary>
    [Config(Name = "type")]
    public int type;

    [Config(Name = "order")]
    public int order;

    [Config(Name = "catalog_name")]
    public string CatalogName;

    public string Name
    {
        get { return Utils.XLAT(name); }
    }

    public IAPPackageInfo IapPackageInfo
    {
        get { return ConfigManager.inst.DB_IAPPackage.Get(iapPackageId); }
    }

    public string IconPath
    {
        get { return "Texture/IAP/" + icon; }
    }
}

public class ConfigAnniversaryIapMain : ConfigTable<AnniversaryIapMainInfo>
{
    public AnniversaryIapMainInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// Every package of the sale, by tab (type) and within a tab by order.
    /// </summary>
    public List<AnniversaryIapMainInfo> GetAnniversaryIapMainInfoList()
    {
        List<AnniversaryIapMainInfo> result = new List<AnniversaryIapMainInfo>(m_DataByInternalID.Values);
        result.Sort((a, b) => a.type != b.type ? a.type.CompareTo(b.type) : a.order.CompareTo(b.order));
        return result;
    }
}
