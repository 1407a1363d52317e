/*
 * Handles the fortress teleport item through a chain of checks ahead of a confirmation box.
 * CustomUse stops with a toast in three cases: the player's city is in a pit world, the player has
 * no alliance, or the alliance fortress is missing or incomplete. Otherwise the yes button runs
 * OnUseAllianceTeleport. That method refuses foreigners and players in the pit, and in every other
 * case starts a fortress teleport. The resultHandler is not called.
 */
using I2.Loc;
using UI;

public class FortressTeleportUse : ItemBaseUse
{
    public FortressTeleportUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

    public FortressTeleportUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

    protected override void CustomUse(System.Action<bool, object> resultHandler)
    {
        if (MapUtils.IsPitWorld(PlayerData.inst.CityData.Location.K))
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("exception_2300150", true));
            return;
        }

        // An alliance id of 0 or below means the player has no alliance.
        if (PlayerData.inst.allianceId <= 0)
        {
            string noAliText = ScriptLocalization.Get("toast_not_join_alliance_use", true);
            UIManager.inst.toast.Show(noAliText);
            return;
        }

        // The fortress building config is fetched by this fixed key. Its internal id then selects
        // the player's fortress record.
        string fortId = "alliance_fortress";
        AllianceBuildingStaticInfo data = ConfigManager.inst.DB_AllianceBuildings.Get(fortId);
        DB.AllianceFortressData fort = DB.DBManager.inst.DB_AllianceFortress.GetMyFortressDataByBuildingConfigId(data.internalId);
        // A missing record and an unfinished fortress both give the same incomplete toast.
        if (fort == null || !fort.IsComplete)
        {
            string incompleteText = ScriptLocalization.Get("toast_alliance_fortress_incomplete", true);
            UIManager.inst.toast.Show(incompleteText);
            return;
        }

        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = ScriptLocalization.Get("alliance_fortress_teleport_uppercase_title", true);
        param.content = ScriptLocalization.Get("alliance_fortress_teleport_confirm_use_description", true);
        param.yes = ScriptLocalization.Get("id_uppercase_yes", true);
        param.no = ScriptLocalization.Get("id_no", true);
        // No has no callback, so declining does nothing.
        param.yesCallback = OnUseAllianceTeleport;
        param.noCallback = null;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }

    public static void OnUseAllianceTeleport()
    {
        // Runs only when yes is pressed. Foreigners and players in the pit get a toast instead of
        // a teleport.
        if (PlayerData.inst.userData.IsForeigner || PlayerData.inst.IsInPit)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_excalibur_war_fortress_not_in_same_kingdom"));
        }
        else
        {
            TakeAction();
        }
    }

    static private void TakeAction()
    {
        TeleportManager.Instance.OnFortressTeleport(TeleportMode.FORTRESS_TELEPORT);
    }
}
