/*
 * Opens alliance trade, chest, sacrifice-mail and Merlin tower popups directly through UIManager
 * with hand-built parameters. Results are checked in the UI, in the stored mail's status, or in
 * the alliance's chat history fetched through PushManager.
 */
using System.Collections;
using Rtm.Connection;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class AllianceTradeTests
{
	public AllianceTradeTests(RunningGame game)
	{
	}

	[Fact]
	public void ARequestForFoodListsItAndPostsTheFoodKeyToTheAllianceChannel()
	{
		UIManager.inst.OpenDlg("Alliance/AllianceTradeDlg");
		AllianceTradeDlg dlg = Object.FindObjectOfType<AllianceTradeDlg>();
		// The page panel turns active once the dialog has its data, and the request button is only
		// pressed after that.
		Assert.True(RunningGame.RunFramesUntil(() => dlg.mPagePanel.activeSelf, 10));
		dlg.OnRequestBtnPressed();
		Assert.True(RunningGame.RunFramesUntil(() => dlg.mRequestBoxUsed.activeSelf, 10));

		MsgResult history = null;
		// The history request is sent again every frame because its callback sets history later.
		// Each check therefore reads a reply from an earlier frame, until one holds the player's
		// message containing "id_food".
		Assert.True(RunningGame.RunFramesUntil(() =>
		{
			PushManager.inst.GroupHistoryMessage(PlayerData.inst.allianceId, 10, 0, result => history = result, 30);
			return history != null && history.Msgs.Exists(m => m.From == PlayerData.inst.uid && m.Body.Contains("id_food"));
		}, 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheMembersPageShowsEachRankWithItsMemberCount()
	{
		UIManager.inst.OpenDlg("Alliance/AllianceTradeDlg");
		AllianceTradeDlg dlg = Object.FindObjectOfType<AllianceTradeDlg>();
		Assert.True(RunningGame.RunFramesUntil(() => dlg.mPagePanel.activeSelf, 10));
		// Tab index 1 is the members page.
		dlg.mTabs.SetCurrentTab(1);
		AllianceMemberHeader duke = null;
		// The assignment inside the condition keeps the header with title 4. An empty count label
		// means that header is not filled yet, so it is skipped.
		Assert.True(RunningGame.RunFramesUntil(() => (duke = System.Array.Find(Object.FindObjectsOfType<AllianceMemberHeader>(), h => h.title == 4 && h.mOnlineCount.text != "")) != null, 10));
		Assert.Equal("0/1", duke.mOnlineCount.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ThePersonalPageListsTheUnsentChestsAndASentOneGoesToTheLibrary()
	{
		AllianceChestDialog.Parameter p = new AllianceChestDialog.Parameter();
		p.page = AllianceChestDialog.Page.PersonalChest;
		UIManager.inst.OpenDlg("Alliance/AllianceChestDialog", p);
		PersonalChestPage page = Object.FindObjectOfType<PersonalChestPage>();
		// The chest rows are read without waiting, so opening the dialog must fill them at once;
		// the player holds two unsent chests.
		AllianceChestItem[] rows = page.mTable.GetComponentsInChildren<AllianceChestItem>();
		Assert.Equal(2, rows.Length);

		rows[0].OnButtonPressed();
		Assert.True(RunningGame.RunFramesUntil(() => page.mTable.GetComponentsInChildren<AllianceChestItem>().Length == 1, 10));
		p.page = AllianceChestDialog.Page.ChestLibrary;
		// The same Parameter object is reused with only its page switched to the library.
		UIManager.inst.OpenDlg("Alliance/AllianceChestDialog", p);
		ChestLibraryPage library = Object.FindObjectOfType<ChestLibraryPage>();
		Assert.True(RunningGame.RunFramesUntil(() => library.mTable.GetComponentsInChildren<AllianceChestItem>().Length == 1, 10));
		// The library row's info begins with the sender, the amount 500 and double spaces between
		// fields.
		Assert.StartsWith("Lord1001  500  ", library.mTable.GetComponentInChildren<AllianceChestItem>().mInfo.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void CollectingTheSacrificeRewardMarksTheMailReceived()
	{
		SystemMessage mail = new SystemMessage();
		// The mail is built by hand with attachment_status 1 and an expiry an hour after server
		// time, so the collect button starts enabled. After collecting, the status is expected to
		// become 2.
		Hashtable row = Utils.Hash("mail_id", 9L, "category", 1, "attachment_status", 1, "attachment_expiration_time", NetServerTime.inst.ServerTimestamp + 3600,
			"data", Utils.Hash("prestige", 120L, "sacrifice_crystal", 30L, "valor_coin", 15L), "attachment", Utils.Hash("item", Utils.Hash("3401", 1)));
		mail.ApplyData(row);
		BaseReportPopup.Parameter p = new BaseReportPopup.Parameter();
		p.mail = mail;
		p.hashtable = row;
		AllianceSacrificePopup popup = (AllianceSacrificePopup)UIManager.inst.OpenPopup("AllianceSacrificePopup", p);
		Assert.True(popup.collectBtn.isEnabled);

		// Runs the button's first onClick delegate, as a tap on it would.
		popup.collectBtn.onClick[0].Execute();
		Assert.True(RunningGame.RunFramesUntil(() => mail.attachment_status == 2, 10));
		Assert.False(popup.collectBtn.isEnabled);
		UIManager.inst.CloseAllPopup();
	}

	[Fact]
	public void TheMerlinAttackShowShowsTheTargetAndClosingEndsIt()
	{
		// The start scene's prefab pool, which the show's monster hands its model back to.
		if (!PrefabManagerEx.IsAlive)
			new GameObject("PrefabManagerEx").AddComponent<PrefabManagerEx>();
		MerlinTower.MerlinTowerAttackShowPopup.Parameter p = new MerlinTower.MerlinTowerAttackShowPopup.Parameter();
		p.para = new MerlinTowerAttackShowPara();
		p.para.targetName = "Crystal";
		p.para.troops = Utils.Hash("infantry_t1", 100);
		p.towerData = new UserMerlinTowerData();
		p.towerData.towerMainId = 1;
		UIManager.inst.OpenPopup("MerlinTower/MerlinTowerAttackShowPopup", p);
		MerlinTower.MerlinTowerAttackShowPopup popup = Object.FindObjectOfType<MerlinTower.MerlinTowerAttackShowPopup>();
		// The texture turns active once the show is rendering, and only after that does the target
		// monster appear.
		Assert.True(RunningGame.RunFramesUntil(() => popup.tex.gameObject.activeSelf, 10));
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<AttackShowTargetMonster>() != null, 10));
		Assert.Equal("Crystal", Object.FindObjectOfType<AttackShowTargetMonster>().nameLabel.text);

		popup.OnCloseButtonClicked();
		// Closing stops the show's manager within the same call, since this is checked without
		// waiting.
		Assert.False(MerlinTowerAttachShowManager.Instance.IsRunning);
		Assert.Null(Object.FindObjectOfType<MerlinTower.MerlinTowerAttackShowPopup>());
	}
}
