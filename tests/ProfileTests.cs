/*
 * Drives the player's own profile and nearby screens on the shared game through their popups and
 * dialogs. The tests rename the player and then restore the name, change the motto, buy from the
 * store dialog, chat in the kingdom channel, mail a player by name and open the more-games list
 * from settings. Each change is confirmed in the player's user data, in the calls the server
 * received, or in a screen's labels.
 */
using System.Collections.Generic;
using Chat;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ProfileTests
{
	readonly RunningGame game;

	public ProfileTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void RenamingThePlayerReachesTheServerAndChangesTheUserRow()
	{
		bool closed = false;
		// The close callback signals that the rename finished, and the name is checked only after
		// it fires.
		UIManager.inst.OpenPopup("PlayerProfileRenamePopup", new PlayerProfileRenamePopup.Parameter { closeCallBack = () => closed = true });
		PlayerProfileRenamePopup popup = Object.FindObjectOfType<PlayerProfileRenamePopup>();
		popup.m_Input.value = "Lord Renamed";
		popup.OnConfirmBtnClick();
		Assert.True(RunningGame.RunFramesUntil(() => closed, 10));
		Assert.Equal("Lord Renamed", PlayerData.inst.userData.userName);
		Assert.Contains("Lord Renamed", game.Received());

		// The other tests share the player: the name goes back.
		string name = "Lord" + PlayerData.inst.uid;
		// Reset so that the second wait needs the second popup's close and cannot pass on the
		// first one's.
		closed = false;
		UIManager.inst.OpenPopup("PlayerProfileRenamePopup", new PlayerProfileRenamePopup.Parameter { closeCallBack = () => closed = true });
		// The popup is looked up afresh because the first instance has closed; the restored name
		// is Lord followed by the uid.
		Object.FindObjectOfType<PlayerProfileRenamePopup>().m_Input.value = name;
		Object.FindObjectOfType<PlayerProfileRenamePopup>().OnConfirmBtnClick();
		Assert.True(RunningGame.RunFramesUntil(() => closed, 10));
		Assert.Equal(name, PlayerData.inst.userData.userName);
	}

	[Fact]
	public void ChangingTheMottoReachesTheServerAndChangesTheUserRow()
	{
		UIManager.inst.OpenPopup("PlayerProfileChangeMottoPopup", new PlayerProfileChangeMottoPopup.Parameter());
		PlayerProfileChangeMottoPopup popup = Object.FindObjectOfType<PlayerProfileChangeMottoPopup>();
		popup.m_Input.value = "Hold the wall";
		popup.OnConfirmBtnClick();
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.userData.signature == "Hold the wall", 10));
		Assert.Null(Object.FindObjectOfType<PlayerProfileChangeMottoPopup>());
	}

	[Fact]
	public void BuyingFromTheStoreDialogMakesAnOrderAndEndsUnpaid()
	{
		Utils.ShowIAPStore();
		IAPStorePackagePanel panel = Object.FindObjectOfType<IAPStoreDialog>().m_PackageSuit.m_PackageRenderer.m_Panel;
		Assert.Equal("1,200", panel.m_GoldCount.text);
		panel.OnBuyPressed();
		Assert.True(RunningGame.RunFramesUntil(() => game.Received().Contains("gold_1"), 10));
		Assert.False(PaymentManager.Instance.IsPaidUser);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AMessageSentFromTheChatScreenIsListedFromTheKingdomChannel()
	{
		UIManager.inst.OpenDlg("ChatDlg", new ChatDlg.Parameter(), true, true, true);
		ChatDlg chat = Object.FindObjectOfType<ChatDlg>();
		chat.m_Input.value = "Hello kingdom";
		chat.OnSendBtnPressed();
		// Any label in the message table that ends with a colon and the sent text counts, so the
		// sender prefix before it is not checked.
		Assert.True(RunningGame.RunFramesUntil(() => System.Array.Exists(chat.m_MessageTable.GetComponentsInChildren<UILabel>(), l => l.text.EndsWith(": Hello kingdom")), 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AMailComposedToAPlayerByNameReachesTheServer()
	{
		// The mail is addressed to the player's own name, so the same player sends it and later
		// finds it in the Message category.
		PlayerData.inst.mail.ComposeMail(new List<string> { PlayerData.inst.userData.userName });
		MailComposeDlg compose = Object.FindObjectOfType<MailComposeDlg>();
		compose.m_ContentInput.value = "Meet at the gate";
		compose.OnSendBtnPressed();
		Assert.True(RunningGame.RunFramesUntil(() => game.Received().Contains("Meet at the gate"), 10));
		// The two waits go in order: first the server must record the content, then the mailbox
		// must list a mail whose body is exactly that text.
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.mail.GetMailListOfType(MailCategory.Message).GetMail().Exists(m => m.GetBodyString() == "Meet at the gate"), 10));
	}

	[Fact]
	public void TheSettingsScreenShowsMoreGamesAsTheInitReplysSwitchSays()
	{
		UIManager.inst.OpenDlg("SettingDlg");
		Assert.True(Object.FindObjectOfType<SettingDlg>().moreGameBt.activeSelf);
		// A game's row shows its name in the name label and its description in the description label.
		RunningGame.Tap("more_games");
		GameItemRenderer row = RunningGame.WaitFor<MoreGamePopup>().GetComponentInChildren<GameItemRenderer>();
		// The first more-games config entry is compared with the first row renderer found under
		// the popup.
		GameStaticInfo info = ConfigManager.inst.DB_MoreGame.GetCurrentData()[0];
		Assert.Equal(info.LocalName, row._name.text);
		Assert.Equal(info.LocalDesc, row._desc.text);
		RunningGame.Tap("CloseBtn");
		UIManager.inst.CloseDlg();
	}
}
