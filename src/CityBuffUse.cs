/*
 * Uses a city boost item. It refuses an alert boost while any PVP march exists, and otherwise
 * either uses the item or confirms first.
 */
using UnityEngine;
using UI;
/// <summary>
/// 所有增益Buff类型
/// 使用的规则比较简单,先判断boosts是否已经开始,如果是弹框提示,确认后使用
/// </summary>
public class CityBuffUse : ItemBaseUse
{
	public CityBuffUse (long id, bool isShopItem = false) : base (id, isShopItem)
	{
	}

	public CityBuffUse (string id, bool isShopItem = false) : base(id, isShopItem)
	{
	}

	protected override void CustomUse (System.Action<bool, object> resultHandler)
	{
		OnUseItem (resultHandler);
	}

	void OnUseItem (System.Action<bool, object> resultHandler)
	{
		// The boost config is found through the item's internal id.
		BoostStaticInfo _BoostInfo = ConfigManager.inst.DB_Boosts.GetBoostByItemInternalId (Info.internalId);
        // An alert boost shows a cooldown toast and consumes nothing when DB_March reports a PVP
        // march.
        if (_BoostInfo != null && _BoostInfo.Type == BoostType.alert && DB.DBManager.inst.DB_March.HasPVPMarch())
        {
            var tipStr = Utils.XLAT("toast_boost_alert_cooldown_warning");
            UIManager.inst.toast.Show(tipStr, null);
            return;
        }

        // Whether a boost of this type is already running decides between confirming first and
        // using at once.
        bool isStart = Utils.CheckBoostIsStart(_BoostInfo.Type);
        string tempString = I2.Loc.ScriptLocalization.Get("boost_replace_warning", true);
        if (isStart)
        {
            string ok = I2.Loc.ScriptLocalization.Get("shop_buy_yesbtlabel", true);
            string cancel = I2.Loc.ScriptLocalization.Get("shop_buy_nobtlabel", true);
            string title = I2.Loc.ScriptLocalization.Get("shop_buy_useTitle", true);
            DoubleButtonPopup.Parameter confirm = new DoubleButtonPopup.Parameter();
            // These flags choose which popup parts get filled: title, both button texts and the
            // notice.
            confirm.setType = DoubleButtonPopup.SetType.Title
                | DoubleButtonPopup.SetType.RightButtonText | DoubleButtonPopup.SetType.LeftButtonText
                | DoubleButtonPopup.SetType.Notice;
            confirm.title = title;
            confirm.leftButtonText = cancel;
            // The left (cancel) button has no handler, so cancelling consumes nothing.
            confirm.leftButtonClickEvent = null;
            confirm.rightButtonText = ok;
            // Only the right (ok) button consumes one item and forwards resultHandler.
            confirm.rightButtonClickEvent = () =>
            {
                DirectlyUse(resultHandler);
            };
            confirm.description = tempString;
            UIManager.inst.OpenPopup("DoubleButtonPopup", confirm);
        }
        else
        {
            DirectlyUse(resultHandler);
        }
    }
}
