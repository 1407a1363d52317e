using System.Collections;
using UI;

/// <summary>
/// Exchanges a gift code typed by the player: the server checks the code (Gift:checkSecretGift),
/// then accepts it (Gift:acceptSecretGift), whose reply puts the reward into the bag; a toast names
/// the reward and the popup closes. A refused code is told by a toast and the popup stays open.
/// </summary>
public class GiftExchangePopup : Popup
{
	public UILabel titleTxt;
	public UILabel descriptionTxt;
	public UILabel exchangeTxt;
	public UIInput codeInput;
	public UIButton exchangeBtn;
	public UIButton closeBtn;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		titleTxt.text = Utils.XLAT("settings_uppercase_gift_exchange");
		descriptionTxt.text = Utils.XLAT("settings_gift_exchange_description");
		exchangeTxt.text = Utils.XLAT("id_uppercase_exchange");
		codeInput.value = string.Empty;
		EventDelegate.Add(exchangeBtn.onClick, OnExchangeBtnPressed);
		EventDelegate.Add(closeBtn.onClick, OnCloseBtnPressed);
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		EventDelegate.Remove(exchangeBtn.onClick, OnExchangeBtnPressed);
		EventDelegate.Remove(closeBtn.onClick, OnCloseBtnPressed);
	}

	public void OnExchangeBtnPressed()
	{
		string code = codeInput.value.Trim();
		if (code.Length == 0)
		{
			UIManager.inst.toast.Show(Utils.XLAT("toast_gift_exchange_no_code"));
			return;
		}
		// Our reading: both calls carry the typed code as "code".
		Hashtable param = new Hashtable();
		param["code"] = code;
		MessageHub.inst.GetPortByAction(ServerConst.str_gift_method_check).SendRequest(param, (bool checkedOk, object check) =>
		{
			if (!checkedOk)
			{
				UIManager.inst.toast.Show(Utils.XLAT("toast_gift_exchange_invalid_code"));
				return;
			}
			MessageHub.inst.GetPortByAction(ServerConst.str_gift_method_accept).SendRequest(param, (bool accepted, object reward) =>
			{
				if (!accepted)
				{
					UIManager.inst.toast.Show(Utils.XLAT("toast_gift_exchange_invalid_code"));
					return;
				}
				long rewardId = 0, rewardCount = 0;
				DB.DatabaseTools.UpdateData(reward as Hashtable, ServerConst.str_gift_param_rewardID, ref rewardId);
				DB.DatabaseTools.UpdateData(reward as Hashtable, ServerConst.str_gift_param_rewardCount, ref rewardCount);
				ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(rewardId);
				UIManager.inst.toast.Show(Utils.XLAT("toast_gift_exchange_success") + " " + (item != null ? item.LocName : string.Empty) + " x" + rewardCount);
				UIManager.inst.ClosePopup(ID);
			}, true);
		}, true);
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
