/// <summary>
/// An offer of the Merlin trials' mystery shop (a config row): the store product sold, its name,
/// description and picture, the store group the purchase is reported under and what it gives.
/// </summary>
public class MerlinTrialsShopSpecificInfo
{
    private const string IMAGE_PATH = "Texture/MerlinTrials/";

    public long internalId;

    [Config(Name = "id")]
    public string id;

    /// <summary>
    /// The package's name key; Name is its text.
    /// </summary>
    [Config(Name = "name")]
    public string name;

    [Config(Name = "description")]
    public string description;

    [Config(Name = "image")]
    public string image;

    [Config(Name = "product_id")]
    public string ProductId;

    [Config(Name = "pay_id")]
    public string payId;

    [Config(Name = "group_name")]
    public string IapGroupName;

    [Config(Name = "rewards", CustomParse = true, CustomType = typeof(Reward))]
    public Reward rewards;

    public string Name
    {
        get { return Utils.XLAT(name); }
    }

    public string Description
    {
        get { return Utils.XLAT(description); }
    }

    public string ImagePath
    {
        get { return IMAGE_PATH + image; }
    }
}
