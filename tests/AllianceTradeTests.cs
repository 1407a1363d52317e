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
		Assert.True(RunningGame.RunFramesUntil(() => dlg.mPagePanel.activeSelf, 10));
		dlg.OnRequestBtnPressed();
		Assert.True(RunningGame.RunFramesUntil(() => dlg.mRequestBoxUsed.activeSelf, 10));

		MsgResult history = null;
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
		dlg.mTabs.SetCurrentTab(1);
		AllianceMemberHeader duke = null;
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
		AllianceChestItem[] rows = page.mTable.GetComponentsInChildren<AllianceChestItem>();
		Assert.Equal(2, rows.Length);

		rows[0].OnButtonPressed();
		Assert.True(RunningGame.RunFramesUntil(() => page.mTable.GetComponentsInChildren<AllianceChestItem>().Length == 1, 10));
		p.page = AllianceChestDialog.Page.ChestLibrary;
		UIManager.inst.OpenDlg("Alliance/AllianceChestDialog", p);
		ChestLibraryPage library = Object.FindObjectOfType<ChestLibraryPage>();
		Assert.True(RunningGame.RunFramesUntil(() => library.mTable.GetComponentsInChildren<AllianceChestItem>().Length == 1, 10));
		Assert.StartsWith("Lord1001  500  ", library.mTable.GetComponentInChildren<AllianceChestItem>().mInfo.text);
		UIManager.inst.CloseDlg();
	}
}
