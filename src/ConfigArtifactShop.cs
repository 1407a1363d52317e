using System.Collections.Generic;

/// <summary>
/// An artifact on sale: which one, its gold price, the price before the sale (initialPrice) and
/// its place in the store (priority, smallest first).
/// </summary>
public class ArtifactShopInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "artifact_id")]
    public long artifactId;

    [Config(Name = "price")]
    public long price;

    [Config(Name = "initial_price")]
    public long initialPrice;

    [Config(Name = "priority")]
    public int priority;
}

public class ConfigArtifactShop : ConfigTable<ArtifactShopInfo>
{
    public ArtifactShopInfo Get(long internalId)
    {
        return GetByInternalID(internalId);
    }

    /// <summary>
    /// Every offer, in internal id order.
    /// </summary>
    public List<ArtifactShopInfo> GetArtifactShopInfoList()
    {
        return GetRows();
    }
}
