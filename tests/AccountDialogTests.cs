/*
 * Drives the account screens of the running game: the settings account dialog, binding a service,
 * the banned player's account switch, the bind prompt, the community list and the moderators'
 * language popup. The tests share the "Running game" collection, so the server bindings, the local
 * account list, the open dialogs and the bind prompt's put-off state carry over from one test to
 * the next. That is why the tests close what they open and undo what they set: they unbind on the
 * server, clear the local accounts and reset DelayShowBind.
 */
using Ixnelix;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class AccountDialogTests
{
	/// <summary>
	/// The row is the grid child named by the enum value's ToString, e.g. "FPAccountTypeFacebook".
	/// If no such child exists, Find gives null and the GetComponent call throws, so the test fails
	/// here rather than at an assert.
	/// </summary>
	static UILabel Row(ChoiceRows rows, IxnelixAccountType type)
	{
		return rows.grid.transform.Find(type.ToString()).GetComponent<UILabel>();
	}

	/// <summary>What the game tells the server when the sign-in service has bound or unbound an account.</summary>
	static void TellServer(string action, string name)
	{
		bool done = false;
		RequestManager.inst.SendRequest(action, Utils.Hash("account_name", name, "account_type", "facebook"), (bool ok, object data) => done = true);
		// The callback sets done whatever ok says, so this waits at most 10 frames for a reply to
		// arrive, not for the server to accept it.
		Assert.True(RunningGame.RunFramesUntil(() => done, 10));
	}

	[Fact]
	public void TheSettingsAccountButtonShowsTheServicesWithTheAccountsTheServerHasBound()
	{
		// The server holds the Facebook binding before the dialog opens, so the bound state the
		// dialog shows can only come from the server.
		TellServer("player:bindAccount", "fb-1001");
		UIManager.inst.OpenDlg("SettingDlg");
		Object.FindObjectOfType<SettingDlg>().OnViewAccountHandler();
		AccountDialog dlg = Object.FindObjectOfType<AccountDialog>();
		// The bound state is not there as soon as the dialog opens, so the test runs up to 10
		// frames waiting for it.
		Assert.True(RunningGame.RunFramesUntil(() => AccountManager.Instance.IsBind(IxnelixAccountType.FPAccountTypeFacebook), 10));
		Assert.Equal(AccountManager.Instance.IxnelixID, dlg.idLabel.text);
		// A bound service's row shows RowText, while an unbound one, Google+ in the next check,
		// shows only the plain type name.
		Assert.Equal(AccountDialog.RowText(IxnelixAccountType.FPAccountTypeFacebook), Row(dlg.rows, IxnelixAccountType.FPAccountTypeFacebook).text);
		Assert.Equal(AccountManager.Instance.GetTypeName(IxnelixAccountType.FPAccountTypeGooglePlus), Row(dlg.rows, IxnelixAccountType.FPAccountTypeGooglePlus).text);

		// The only binding is not unbound: a warning, and nothing goes to the sign-in service.
		Row(dlg.rows, IxnelixAccountType.FPAccountTypeFacebook).gameObject.SendMessage("OnClick");
		// No frames run between the click and this check, so the warning must appear at once,
		// inside the click.
		Assert.NotNull(Object.FindObjectOfType<ChooseConfirmationBox>());
		// Cleanup runs in order: the popup, then the dialog, then the server binding, then the
		// local copy, so the next test sees an unbound player.
		UIManager.inst.CloseAllPopup(null);
		UIManager.inst.CloseDlg();
		TellServer("player:unbindAccount", "fb-1001");
		AccountManager.Instance.ClearAccounts();
	}

	[Fact]
	public void BindingAServiceFromTheAccountDialogAsksTheSignInServiceWhichRefusesWithAWarning()
	{
		// The dialog is opened by its path here, without going through the settings dialog.
		UIManager.inst.OpenDlg("Account/AccountDialog");
		AccountDialog dlg = Object.FindObjectOfType<AccountDialog>();
		Row(dlg.rows, IxnelixAccountType.FPAccountTypeGooglePlus).gameObject.SendMessage("OnClick");
		// Unlike the unbind warning, this one comes after the sign-in service answers, so the test
		// waits up to 10 frames for the box.
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<ChooseConfirmationBox>() != null, 10));
		Assert.False(AccountManager.Instance.IsBind(IxnelixAccountType.FPAccountTypeGooglePlus));
		UIManager.inst.CloseAllPopup(null);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheBannedPlayersSwitchListsTheBoundAccountsAndAsksTheSignInServiceToSwitch()
	{
		TellServer("player:bindAccount", "fb-2002");
		// The local accounts are emptied after the server binds, so the Facebook binding the
		// switch popup shows, checked below, must have been fetched again.
		AccountManager.Instance.ClearAccounts();
		LoginErrDialog ban = (LoginErrDialog)UIManager.inst.OpenPopup("LoginErrDialog", new LoginErrDialog.Parameter { reason = LoginErrDialog.BAN_REASON_NORMAL, timestamp = -1 });
		ban.OnSwitchAccountPressed();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<AccountSwitchPopup>() != null, 10));
		AccountSwitchPopup popup = Object.FindObjectOfType<AccountSwitchPopup>();
		Assert.Equal(AccountDialog.RowText(IxnelixAccountType.FPAccountTypeFacebook), Row(popup.rows, IxnelixAccountType.FPAccountTypeFacebook).text);
		Assert.True(AccountManager.Instance.IsBind(IxnelixAccountType.FPAccountTypeFacebook));

		string refused = null;
		// The switch's refusal is only seen in the log, so a handler keeps the first message
		// containing "switch failed".
		Application.LogCallback log = (condition, stack, type) => { if (condition.Contains("switch failed")) refused = condition; };
		Application.logMessageReceived += log;
		Row(popup.rows, IxnelixAccountType.FPAccountTypeFacebook).gameObject.SendMessage("OnClick");
		Assert.True(RunningGame.RunFramesUntil(() => refused != null, 10));
		// The handler is removed before the remaining checks, so log lines from later tests cannot
		// set refused.
		Application.logMessageReceived -= log;
		// The refusal message must name the account type of the row that was clicked.
		Assert.Contains("FPAccountTypeFacebook", refused);
		UIManager.inst.CloseAllPopup(null);
		TellServer("player:unbindAccount", "fb-2002");
		AccountManager.Instance.ClearAccounts();
	}

	[Fact]
	public void TheBindPromptOfAnUnboundPlayerIsPutOffForTheSessionByLater()
	{
		// The player is unbound at this point, so the bind prompt opens.
		AccountManager.Instance.ShowBindPop();
		BindAccountPopup popup = Object.FindObjectOfType<BindAccountPopup>();
		Assert.Equal(AccountManager.Instance.GetTypeName(IxnelixAccountType.FPAccountTypeFacebook), Row(popup.rows, IxnelixAccountType.FPAccountTypeFacebook).text);
		popup.OnLaterBtnPressed();
		Assert.Null(Object.FindObjectOfType<BindAccountPopup>());
		// After Later, a second request in the same session opens nothing.
		AccountManager.Instance.ShowBindPop();
		Assert.Null(Object.FindObjectOfType<BindAccountPopup>());
		// This clears the put-off, so later tests that need the prompt still get it.
		AccountManager.Instance.DelayShowBind = false;
	}

	[Fact]
	public void TheSettingsCommunityButtonListsTheCommunityPagesWithTheirTexts()
	{
		UIManager.inst.OpenDlg("SettingDlg");
		Object.FindObjectOfType<SettingDlg>().OnViewCommunity();
		CommunityTemplate[] rows = Object.FindObjectOfType<CommunityDialog>().grid.GetComponentsInChildren<CommunityTemplate>();
		// There are exactly two community rows. The first row's first label holds the localized
		// Facebook text.
		Assert.Equal(2, rows.Length);
		Assert.Equal(Utils.XLAT("settings_community_facebook_desc"), rows[0].icon.labels[0].text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheModeratorsLanguagePopupListsTheGamesLanguagesWithTheCurrentOneTicked()
	{
		ModHelpPopup mod = (ModHelpPopup)UIManager.inst.OpenPopup("Mod/ModHelpPopup", null);
		mod.languageSel.gameObject.SendMessage("OnClick");
		AllianceLanguageRenderer[] rows = Object.FindObjectOfType<LanguageSelectPopup>().languageGrid.GetComponentsInChildren<AllianceLanguageRenderer>();
		// The rows follow the order of Language.Instance.Localization, one row per language.
		Assert.Equal(Language.Instance.Localization, System.Array.ConvertAll(rows, r => r.m_Locale));
		// Array.Find gives the first row whose toggle is on, and that row must be "en".
		Assert.Equal("en", System.Array.Find(rows, r => r.GetComponent<UIToggle>().value).m_Locale);
		UIManager.inst.CloseAllPopup(null);
	}
}
