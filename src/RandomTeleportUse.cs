/*
 * Random teleport item use. It refuses with a toast when the player's city is in a pit world, and
 * otherwise asks for confirmation in a two-button popup. Only the right (yes) button continues,
 * passing resultHandler on to DirectlyUse; the left button has no handler.
 */
using UI;
using UnityEngine;
using System;
using I2.Loc;

public class RandomTeleportUse : ItemBaseUse
{
    public RandomTeleportUse(long id, bool isShopItem = false) : base(id, isShopItem)
    { }

    public RandomTeleportUse(string id, bool isShopItem = false) : base(id, isShopItem)
    { }

    protected override void CustomUse(Action<bool, object> resultHandler)
    {

        Coordinate location = PlayerData.inst.CityData.Location;
        // In the pit-world case resultHandler is never invoked.
        if (MapUtils.IsPitWorld(location.K))
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("exception_2300150", true), null);
            return;
        }

        var okString = ScriptLocalization.Get("item_use_uppercase_yes", true);
        var cancelString = ScriptLocalization.Get("item_use_uppercase_no", true);
        var title = ScriptLocalization.Get("item_uppercase_use_item_title", true);
        var description = ScriptLocalization.Get("item_use_random_teleport_warning", true);
        UIManager.inst.OpenPopup("DoubleButtonPopup", new DoubleButtonPopup.Parameter()
        {
            setType = DoubleButtonPopup.SetType.Title |
                        DoubleButtonPopup.SetType.LeftButton_Text | DoubleButtonPopup.SetType.RightButton_Text | DoubleButtonPopup.SetType.Detailed_Text,
            title = title,
            leftButtonText = cancelString,
            leftButtonClickEvent = null,
            rightButtonText = okString,
            rightButtonClickEvent = () =>
            {
                DirectlyUse(resultHandler);
            },
            description = description
        });
    }
}
