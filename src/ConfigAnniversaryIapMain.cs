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
}
