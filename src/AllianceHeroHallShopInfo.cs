/// <summary>
/// A good of the hall of valor's store (a config row): the item, its category, what one unit
/// costs members in valor coins and leaders in alliance crystals to restock, and the alliance
/// level that unlocks the restock.
/// </summary>
public class AllianceHeroHallShopInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "item_id")]
    public long itemId;

    [Config(Name = "category_id")]
    public long categoryId;

    [Config(Name = "currency_item_id")]
    public long currencyItemId;

    [Config(Name = "valor_coin_price")]
    public long valorCoinPrice;

    [Config(Name = "sacrifice_crystal_price")]
    public long sacrificeCrystalPrice;

    [Config(Name = "alliance_lv")]
    public int allianceLv;
}
