using System.Collections.Generic;
using I2.Loc;
using Ixnelix;
using UI;
using UnityEngine;

/// <summary>
/// The account screen of the settings: the player's account id and a row for each sign-in service
/// that this build offers (and any other bound one), naming the account bound on it. The bindings
/// are synced from the server on opening and shown again when one changes. Tapping an unbound
/// service binds it through AccountManager; tapping a bound one unbinds it after a confirmation,
/// unless it is the only binding.
/// </summary>
public class AccountDialog : Dialog
{
	public UILabel idLabel;
	public ChoiceRows rows;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		AccountManager.Instance.OnBindAccountSuccess += UpdateRows;
		AccountManager.Instance.OnUnBindAccountSuccess += UpdateRows;
		idLabel.text = AccountManager.Instance.IxnelixID;
		UpdateRows();
		AccountManager.Instance.SyncAccountBindData((bool ret, object data) => UpdateRows());
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		AccountManager.Instance.OnBindAccountSuccess -= UpdateRows;
		AccountManager.Instance.OnUnBindAccountSuccess -= UpdateRows;
	}

	/// <summary>
	/// The services a row is shown for: those the build and the player's language offer (Game
	/// Center on iOS, Google Play elsewhere) and those already bound.
	/// </summary>
	public static List<IxnelixAccountType> ShownTypes()
	{
		AccountManager manager = AccountManager.Instance;
		bool iOS = Application.platform == RuntimePlatform.IPhonePlayer;
		bool[] offered = { manager.CanShowFacebook(), manager.CanShowGoolgePlay() && !iOS, iOS, manager.CanShowVK(), manager.CanShowWechat() };
		IxnelixAccountType[] types = { IxnelixAccountType.FPAccountTypeFacebook, IxnelixAccountType.FPAccountTypeGooglePlus, IxnelixAccountType.FPAccountTypeGameCenter, IxnelixAccountType.FPAccountTypeVK, IxnelixAccountType.FPAccountTypeWechat };
		List<IxnelixAccountType> shown = new List<IxnelixAccountType>();
		for (int i = 0; i < types.Length; i++)
		{
			if (offered[i] || manager.IsBind(types[i]))
				shown.Add(types[i]);
		}
		return shown;
	}

	/// <summary>The service's name, and the bound account's name after it when it is bound.</summary>
	public static string RowText(IxnelixAccountType type)
	{
		string text = AccountManager.Instance.GetTypeName(type);
		if (AccountManager.Instance.IsBind(type))
			text += ": " + AccountManager.Instance.GetAccountName(type);
		return text;
	}

	private void UpdateRows()
	{
		rows.Fill(ShownTypes(), type => type.ToString(), RowText, OnTypeClicked);
	}

	private void OnTypeClicked(IxnelixAccountType type)
	{
		AccountManager manager = AccountManager.Instance;
		if (!manager.IsBind(type))
		{
			manager.BindAccount(type);
		}
		else if (manager.IsLastBind(type))
		{
			Utils.ShowWarning(ScriptLocalization.Get("account_unbind_last_description", true), ChooseConfirmationBox.ButtonState.OK_CENTER);
		}
		else
		{
			Utils.ShowWarning(ScriptLocalization.Get("account_unbind_description", true), ChooseConfirmationBox.ButtonState.Confirm, () => manager.UnBindAccount(type));
		}
	}

	public void OnSwitchAccountPressed()
	{
		UIManager.inst.OpenPopup("Account/AccountSwitchPopup", null);
	}
}
