/*
 * Uses a castle display item after a yes/no confirmation. When the server reports success, the
 * view moves to the player's own city.
 */
using I2.Loc;
using UI;

public class CityDecorationUse : ItemBaseUse
{
    public CityDecorationUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

    public CityDecorationUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

    protected override void CustomUse(System.Action<bool, object> resultHandler)
    {
        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = ScriptLocalization.Get("id_uppercase_confirm", true);
        param.content = ScriptLocalization.Get("item_use_warning", true);

        param.yes = ScriptLocalization.Get("id_uppercase_yes", true);
        param.no = ScriptLocalization.Get("id_uppercase_no", true);
        // Yes runs OnUseCityDecroation; no has no callback, so nothing is consumed.
        param.yesCallback = OnUseCityDecroation;
        param.noCallback = null;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }

    void OnUseCityDecroation()
    {
        // Consumes exactly one item. The move to the city happens only when ret is true.
        ItemBag.Instance.UseItem(Info.internalId, 1, null, (bool ret, object data) =>
        {
            if (ret)
            {
                GotoMyCity();
            }
        });
    }

    void GotoMyCity()
    {
        // Builds a tile from the player's city kingdom and X/Y, then hands it to LinkerHub to
        // navigate.
        LPTile tile = new LPTile();
        tile.k = PlayerData.inst.playerCityData.cityLocation.K;
        tile.x = PlayerData.inst.playerCityData.cityLocation.X;
        tile.y = PlayerData.inst.playerCityData.cityLocation.Y;
        LinkerHub.Instance.LHGotoTile(tile);
    }
}
