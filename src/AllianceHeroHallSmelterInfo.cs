/// <summary>
/// A good of the hall of valor's smelter (a config row); ValhallaPayload passes the one whose
/// pick changed to its OnSmelterDataChanged listeners.
/// </summary>
public class AllianceHeroHallSmelterInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string id;

    [Config(Name = "category_id")]
    public long categoryId;

    [Config(Name = "disband_item_id")]
    public long disbandItemId;

    [Config(Name = "reward_valor_coin_price_value")]
    public long rewardValorCoinPriceValue;
}
