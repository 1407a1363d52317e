/*
 * Handles the alliance teleport item by asking the player to confirm and then starting an
 * alliance-invite teleport. CustomUse refuses with a toast inside a pit world; otherwise it opens
 * a yes/no box whose yes button runs OnUseAllianceTeleport. With alliance data present, that
 * method loads the alliance creator's basic info from the server and teleports only when the
 * creator's city is in the player's kingdom. Without alliance data it teleports at once. The
 * resultHandler is not invoked here.
 */
using System.Collections;
using I2.Loc;
using UI;

public class AllianceTeleportUse : ItemBaseUse
{
    public AllianceTeleportUse(long id, bool isShopItem = false) : base(id, isShopItem) { }

    public AllianceTeleportUse(string id, bool isShopItem = false) : base(id, isShopItem) { }

    protected override void CustomUse(System.Action<bool, object> resultHandler)
    {
        if (MapUtils.IsPitWorld(PlayerData.inst.CityData.Location.K))
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("exception_2300150", true));
            return;
        }

        MessageBoxWith2Buttons.Parameter param = new MessageBoxWith2Buttons.Parameter();
        param.title = ScriptLocalization.Get("alliance_teleport_uppercase_title", true);
        param.content = ScriptLocalization.Get("alliance_teleport_confirm_use_description", true);
        param.yes = ScriptLocalization.Get("id_uppercase_yes", true);
        param.no = ScriptLocalization.Get("id_no", true);
        // No has no callback, so declining starts nothing.
        param.yesCallback = OnUseAllianceTeleport;
        param.noCallback = null;
        UIManager.inst.OpenPopup("MessageBoxWith2Buttons", param);
    }

    public static void OnUseAllianceTeleport()
    {
        DB.AllianceData ad = PlayerData.inst.allianceData;
        if (ad != null)
        {
            Hashtable param = new Hashtable();
            param["target_uid"] = ad.creatorId;
            // A failed request does nothing: no toast and no teleport.
            MessageHub.inst.GetPortByAction("Player:loadUserBasicInfo").SendRequest(param, (bool ret, object data) =>
            {
                if (ret)
                {
                    DB.CityData cityData = DB.DBManager.inst.DB_City.GetByUid(ad.creatorId);
                    // Equal K components of the creator's and the player's city locations mean the
                    // same kingdom.
                    if (cityData.cityLocation.K == PlayerData.inst.playerCityData.cityLocation.K)
                    {
                        TakeAction();
                    }
                    else
                    {
                        UIManager.inst.toast.Show(Utils.XLAT("toast_excalibur_war_tele_leader_not_in_kingdom"));
                    }
                }
            }, true);
        }
        else
        {
            // With no alliance data, the creator check is skipped.
            TakeAction();
        }
    }

    static private void TakeAction()
    {
        TeleportManager.Instance.OnInviteTeleport(TeleportMode.ALLIANCE_TELEPORT);
    }
}
