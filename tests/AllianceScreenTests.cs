/*
 * Tests the ways into an alliance and runs them in method-name order, because each one leaves
 * state on the shared server. Most tests drive a dialog or popup through its handlers and then
 * read game.Received(), a JSON array of the calls the server got, each with "action" and "params".
 * After a refusal, one extra frame lets the reply be handled before the test checks that nothing
 * changed. Each test closes whatever it opened.
 */
using System.Collections.Generic;
using System.Linq;
using DB;
using UI;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

/// <summary>
/// The ways into an alliance, in order (the tests share the server's memory), for the running game's
/// player, who leads an alliance already: applying and founding reach the server and are refused,
/// an invitation is listed, inviting goes through and joining is refused.
/// </summary>
[Collection("Running game")]
[TestCaseOrderer("AllianceScreenTests+ByName", "Tests")]
public class AllianceScreenTests
{
	/// <summary>
	/// Kept so the tests can read the server's received calls.
	/// </summary>
	readonly RunningGame game;

	public AllianceScreenTests(RunningGame game)
	{
		this.game = game;
	}

	/// <summary>
	/// Sorts test cases by method name, so A_ runs before B_ and so on. The orderer attribute finds
	/// it as "AllianceScreenTests+ByName" in assembly "Tests", so renaming or moving this class
	/// breaks that lookup.
	/// </summary>
	public class ByName : ITestCaseOrderer
	{
		public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
		{
			return testCases.OrderBy(t => t.TestMethod.Method.Name);
		}
	}

	[Fact]
	public void A_ApplyingToAPrivateAllianceFromTheJoinListIsRefusedToAMemberOfAnother()
	{
		UIManager.inst.OpenDlg("Alliance/AllianceJoinDlg");
		AllianceJoinDlg dlg = Object.FindObjectOfType<AllianceJoinDlg>();
		// The item prefab is itself an AllianceSearchItemRenderer, so it is excluded and only rows
		// filled from the server's list count.
		Assert.True(RunningGame.RunFramesUntil(() => dlg.GetComponentsInChildren<AllianceSearchItemRenderer>().Any(r => r.gameObject != dlg.m_AllianceItemPrefab && r.AllianceName == "Silver Hawks"), 10));
		dlg.GetComponentsInChildren<AllianceSearchItemRenderer>().First(r => r.gameObject != dlg.m_AllianceItemPrefab && r.AllianceName == "Silver Hawks").OnItemClick();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<AllianceJoinAndApplyDialog>() != null, 10));
		AllianceJoinAndApplyDialog detail = Object.FindObjectOfType<AllianceJoinAndApplyDialog>();
		Assert.True(detail.m_ApplyButton.gameObject.activeSelf);

		// The player of the running game leads an alliance already, so the server refuses.
		detail.OnApplyClick();
		Assert.True(RunningGame.RunFramesUntil(() => JArray.Parse(game.Received()).Any(c => (string)c["action"] == "Alliance:applyAlliance" && (long)c["params"]["alliance_id"] == 202), 10));
		// The condition is never true, so this always runs exactly one frame, giving the refusal
		// time to be handled; its result is ignored.
		RunningGame.RunFramesUntil(() => false, 1);
		Assert.False(DBManager.inst.DB_AllianceInviteApply.IsApplied(202));
		Assert.Null(Object.FindObjectOfType<AllianceApplication>());
		// Two closes are needed: one for the detail dialog and one for the join list under it.
		UIManager.inst.CloseDlg();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void B_TheInvitesAndApplicationsDialogListsTheInvitation()
	{
		UIManager.inst.OpenDlg("Alliance/AllianceMoreInvitesApplicantsDlg");
		AllianceMoreInvitesApplicantsDlg dlg = Object.FindObjectOfType<AllianceMoreInvitesApplicantsDlg>();
		Assert.True(RunningGame.RunFramesUntil(() => dlg.m_Grid.GetComponentsInChildren<AllianceSearchItemRenderer>().Length == 1, 10));
		AllianceSearchItemRenderer row = dlg.m_Grid.GetComponentsInChildren<AllianceSearchItemRenderer>()[0];
		Assert.Equal("Stone Bears", row.AllianceName);
		Assert.False(row.IsApplied);
		Assert.False(dlg.m_Empty.activeSelf);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void C_CreatingAnAllianceSendsItsNameAndTagAndAMemberOfAnotherIsRefused()
	{
		// Both values are saved first, so the asserts after the refusal can show the player
		// neither left their alliance nor spent gold.
		long gold = PlayerData.inst.userData.currency.gold;
		long alliance = PlayerData.inst.allianceId;
		AllianceCreatePopup popup = (AllianceCreatePopup)UIManager.inst.OpenPopup("Alliance/AllianceCreatePopup", null);
		popup.m_NameInput.value = "Dawn Riders";
		popup.m_TagInput.value = "NEW";
		popup.OnCreateClick();
		// The tag input is sent as the "acronym" parameter.
		Assert.True(RunningGame.RunFramesUntil(() => JArray.Parse(game.Received()).Any(c => (string)c["action"] == "Alliance:createAlliance" && (string)c["params"]["name"] == "Dawn Riders" && (string)c["params"]["acronym"] == "NEW"), 10));
		RunningGame.RunFramesUntil(() => false, 1);
		Assert.Equal(alliance, PlayerData.inst.allianceId);
		Assert.Equal(gold, PlayerData.inst.userData.currency.gold);
		Assert.NotNull(Object.FindObjectOfType<AllianceCreatePopup>());
		UIManager.inst.ClosePopup(popup.ID);
	}

	[Fact]
	public void D_AMemberInvitesAPlayerAndAJoinIsRefusedOnceInAnAlliance()
	{
		AllianceInviteConfirmPopup invite = (AllianceInviteConfirmPopup)UIManager.inst.OpenPopup("Alliance/AllianceInviteConfirmPopup", new AllianceInviteConfirmPopup.Parameter { uid = 2003 });
		invite.OnConfirmClick();
		// The confirm popup closes itself, and the action name is then searched for as a substring
		// of the raw received text.
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<AllianceInviteConfirmPopup>() == null, 10));
		Assert.Contains("Alliance:invitePlayer", game.Received());

		AllianceJoinBPopup join = (AllianceJoinBPopup)UIManager.inst.OpenPopup("Alliance/AllianceJoinBPopup", null);
		Assert.True(RunningGame.RunFramesUntil(() => join.m_JoinButton.gameObject.activeSelf, 10));
		// The invitation is shown as the acronym in brackets followed by the name.
		Assert.Equal("[STB]Stone Bears", join.m_AllianceName.text);
		join.OnJoinClick();
		RunningGame.RunFramesUntil(() => false, 1);
		Assert.NotNull(Object.FindObjectOfType<AllianceJoinBPopup>());
		UIManager.inst.ClosePopup(join.ID);
	}

	[Fact]
	public void E_TheWarListShowsARallyOnAMemberFromTheDefendingSide()
	{
		// The attacker's alliance is known once its detail is loaded: searched for in the join list,
		// whose row opens it.
		UIManager.inst.OpenDlg("Alliance/AllianceJoinDlg");
		AllianceJoinDlg list = RunningGame.WaitFor<AllianceJoinDlg>();
		RunningGame.Type("m_SearchInput", "Hawks");
		RunningGame.Tap("m_SearchButton");
		// The search has to narrow the list to exactly one server row, Silver Hawks.
		Assert.True(RunningGame.RunFramesUntil(() => list.GetComponentsInChildren<AllianceSearchItemRenderer>().Where(r => r.gameObject != list.m_AllianceItemPrefab)
			.Select(r => r.AllianceName).SequenceEqual(new[] { "Silver Hawks" }), 10));
		RunningGame.Tap("m_AllianceItemPrefab");
		RunningGame.WaitFor<AllianceJoinAndApplyDialog>();
		// Waiting for alliance 202 in DB_Alliance ensures the war list below can show the
		// attacker's tag.
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_Alliance.Get(202) != null, 10));
		UIManager.inst.CloseDlg();

		UIManager.inst.OpenDlg("Alliance/AllianceWarMainDlg", new AllianceWar_MainDlg.Parameter { selectType = AllianceWar_MainDlg.Parameter.SelectType.war });
		AllianceWar_MainDlg dlg = Object.FindObjectOfType<AllianceWar_MainDlg>();
		Assert.True(RunningGame.RunFramesUntil(() => dlg.table.GetComponentsInChildren<AllianceWar_MainDlg_City_Rally_Defense>().Length == 1, 10));
		AllianceWar_MainDlg_City_Rally_Defense slot = dlg.table.GetComponentsInChildren<AllianceWar_MainDlg_City_Rally_Defense>()[0];
		// The defending side is the above list, tagged with the player's own acronym. The attacker
		// "[SHK]Hawkeye" is in the below list.
		Assert.Equal("[" + PlayerData.inst.allianceData.allianceAcronym + "]Lord1001", slot.panel.aboveList.panel.ownerName.text);
		Assert.Equal("[SHK]Hawkeye", slot.panel.belowList.panel.ownerName.text);
		Assert.False(dlg.noWarTip.activeSelf);

		slot.OnDetailClick();
		AllianceRallyDetailPopUp detail = Object.FindObjectOfType<AllianceRallyDetailPopUp>();
		Assert.Equal("Hawkeye", detail.rallyInfo.leaderName.text);
		UIManager.inst.CloseDlg();

		// The knight tab has no rally slots, so the no-war tip is shown in their place.
		dlg.OnKnightTab();
		Assert.Empty(dlg.table.GetComponentsInChildren<AllianceWar_MainDlg_Rally_Slot>());
		Assert.True(dlg.noWarTip.activeSelf);
		UIManager.inst.CloseDlg();
	}
}
