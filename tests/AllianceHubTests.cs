/*
 * Opens the alliance hub from several entry points and checks the alliance data it shows and the
 * screens its buttons and building rows open. The entry points are the profile's alliance button,
 * the map's invite-to-teleport and a direct OpenDlg. OpenHub opens the hub through the UI manager
 * and waits for it, and OpenBuilding goes on through the buildings tab to a named row. Building
 * rows move the view to the world map, so those tests finish with BackToCity. It closes popups and
 * the dialog, switches to city mode under the cloud cover, and waits until the city shows and the
 * cloud is gone.
 */
using System.Linq;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The alliance's hub (Alliance/AllianceDlg) as its first-commit callers open it, and the alliance's
/// screens reached from it by taps.
/// </summary>
[Collection("Running game")]
public class AllianceHubTests
{
	readonly RunningGame game;

	public AllianceHubTests(RunningGame game)
	{
		this.game = game;
	}

	/// <summary>The hub as AccountManager's deep link opens it, on its alliance page.</summary>
	static AllianceDlg OpenHub()
	{
		UIManager.inst.OpenDlg("Alliance/AllianceDlg", null, true, true, true);
		return WaitFor<AllianceDlg>();
	}

	/// <summary>The building's row of the hub's buildings page, tapped: the world map shows it and its detail opens.</summary>
	static T OpenBuilding<T>(string row) where T : Component
	{
		OpenHub();
		Tap("buildingsTab");
		Tap(row);
		return WaitFor<T>();
	}

	internal static void BackToCity()
	{
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
		// The mode switch runs inside the cloud cover's callback. The wait then needs the city
		// background active and the cloud hidden, so the next test starts from the city.
		UIManager.inst.Cloud.CoverCloud(() => GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode);
		Assert.True(RunningGame.RunFramesUntil(() => CitadelSystem.inst.citybggo.activeSelf && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
	}

	[Fact]
	public void TheProfilesAllianceButtonOpensTheHubWithTheAllianceAndItsMembersByRank()
	{
		UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlg", null);
		PlayerProfileDlgDetail profile = WaitFor<PlayerProfileDlgDetail>();
		// Tapping btn1 before it has a click handler would do nothing, so the test waits until one
		// is attached.
		Assert.True(RunningGame.RunFramesUntil(() => profile.btn1.onClick.Count > 0, 10));
		// A motto set from the profile refreshes it as its popup closes: the button still opens the hub once.
		Tap("ChangeMottoBtn");
		Type("m_Input", "For the wolves");
		Tap("SubmitBtn");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<PlayerProfileChangeMottoPopup>() == null, 10));
		// The count is taken after the motto popup has closed. Later, loads + 1 requires that the
		// alliance button caused exactly one detail load, despite the profile refreshing after the
		// motto change.
		int loads = game.Calls("Alliance:getAllianceDetailInfo").Length;
		Tap("btn1");
		AllianceDlg hub = WaitFor<AllianceDlg>();
		Assert.Equal("Iron Wolves", hub.nameLabel.text);
		Assert.Equal("[IRW]", hub.tagLabel.text);
		Assert.Equal("Lord1001", hub.leaderLabel.text);
		Assert.Equal("Welcome", hub.announcementLabel.text);

		Tap("membersTab");
		AllianceMemberItemRender[] rows = hub.memberTable.GetComponentsInChildren<AllianceMemberItemRender>();
		// The rows come in rank order, with the R5 leader first and the R4 member second.
		Assert.Equal(new[] { "Lord1001", "Lord1002" }, rows.Select(r => r.memberName.text));
		Assert.Equal(new[] { "R5", "R4" }, rows.Select(r => r.memberTitle.text));
		Assert.Equal(loads + 1, game.Calls("Alliance:getAllianceDetailInfo").Length);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheMapsInviteToTeleportOpensTheHubOnItsMembersPage()
	{
		CitadelSystem.inst.OnLoadWorldMap();
		// The invite call needs the world map ready, so the test waits for PVPSystem to report
		// ready and for the cloud to clear.
		Assert.True(RunningGame.RunFramesUntil(() => PVPSystem.Instance.IsReady && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
		PVPSystem.Instance.Controller.OnInviteTeleport();
		AllianceDlg hub = WaitFor<AllianceDlg>();
		// The invite opens the hub with pages[1] shown and pages[0] hidden.
		Assert.True(hub.pages[1].activeSelf && !hub.pages[0].activeSelf);
		Assert.NotNull(GameObject.Find("Lord1002"));
		BackToCity();
	}

	[Fact]
	public void AnsweringAMembersRequestFromTheTradeDialogSendsTheResources()
	{
		double wood = PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD);
		OpenHub();
		Tap("tradeButton");
		WaitFor<AllianceTradeDlg>();
		Tap("mSendBtn");
		AllianceSendResources popup = WaitFor<AllianceSendResources>();
		Assert.Equal("Lord1002", popup.nameLabel.text);

		// Setting the second amount input directly updates the load label with a thousands
		// separator: 1000 becomes "1,000/" followed by the capacity.
		popup.amountInputs[1].value = "1000";
		Assert.StartsWith("1,000/", popup.loadLabel.text);
		Tap("sendButton");
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<AllianceSendResources>() == null, 10));
		// The latest sendTradeHelp among the received calls is the one this tap sent.
		JToken sent = JArray.Parse(game.Received()).Last(c => (string)c["action"] == "Alliance:sendTradeHelp");
		Assert.Equal(1002, (long)sent["params"]["target_uid"]);
		Assert.Equal(1000, (long)sent["params"]["resource"]["wood"]);
		// The local wood must drop by exactly the amount sent, compared with the value read before
		// the hub opened. For example, 5000 would become 4000.
		Assert.Equal(wood - 1000, PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheGiftButtonOpensTheAlliancesChests()
	{
		OpenHub();
		Tap("giftButton");
		Assert.True(WaitFor<AllianceChestPage>().gameObject.activeInHierarchy);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheAnnouncementButtonOffersTheAnnouncementToChange()
	{
		OpenHub();
		Tap("announcementButton");
		Assert.Equal("Welcome", WaitFor<AllianceChangePublicMessagePopup>().inputLabel.value);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheWarRankingAsksForTheScoresAndListsTheWarsGroup()
	{
		OpenHub();
		Tap("warRankButton");
		WaitFor<AllianceWarBriefDlg>();
		// The received log is searched as raw text for the action name.
		Assert.True(RunningGame.RunFramesUntil(() => game.Received().Contains("AC:getScoreRank"), 10));
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectsOfType<AllianceWarRankItem>().Count(i => i.gameObject.activeInHierarchy) == 2, 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheWarLogLoadsTheAlliancesLog()
	{
		OpenHub();
		Tap("warLogButton");
		WaitFor<AllianceWarLogPopup>();
		Assert.True(RunningGame.RunFramesUntil(() => JArray.Parse(game.Received()).Any(c => (string)c["action"] == "Alliance:loadAllianceWarLog" && (long)c["params"]["alliance_id"] == 501), 10));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheBossRankingOfAnAllianceThatFoughtNoBossShowsItsTip()
	{
		OpenHub();
		Tap("bossRankButton");
		AllianceBossRankingPopup popup = WaitFor<AllianceBossRankingPopup>();
		Assert.True(RunningGame.RunFramesUntil(() => game.Received().Contains("alliance:loadBossDamageRank"), 10));
		// A predicate that is never true makes RunFramesUntil just run frames for 0.2 seconds. Its
		// false result is ignored, and the pause gives the empty rank reply time to take effect
		// before the tip is checked.
		RunningGame.RunFramesUntil(() => false, 0.2);
		Assert.True(popup.noRankTipInfo.gameObject.activeSelf);
		Assert.False(popup.itemContainer.activeSelf);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheFortressBenefitsListTheBurningAndTheAlliancesLevelBenefits()
	{
		OpenHub();
		Tap("buildingsTab");
		Tap("fortressBenefitButton");
		AllianceFortressViewPopup popup = WaitFor<AllianceFortressViewPopup>();
		// The grid is expected to hold four benefit rows.
		Assert.Equal(4, popup.m_Grid.GetComponentsInChildren<AllianceFortressBenefitRenderer>().Length);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheFortressRowShowsTheFortressOnTheMap()
	{
		AllianceFortressDetailDlg dlg = OpenBuilding<AllianceFortressDetailDlg>("AllianceFortress");
		// The title fills in after the dialog opens, so the test waits for it to start with the
		// tag in parentheses.
		Assert.True(RunningGame.RunFramesUntil(() => dlg.title.text.StartsWith("(IRW)"), 10));
		BackToCity();
	}

	[Fact]
	public void TheHospitalRowShowsTheWoundedMembers()
	{
		AllianceHospitalDetailDialog dlg = OpenBuilding<AllianceHospitalDetailDialog>("AllianceHospital");
		// The hospital detail must show 20 injured troops and list the member whose troops are
		// there.
		Assert.Equal("20", dlg.m_InjuredTroops.text);
		Assert.Equal("Lord1001", dlg.m_Table.GetComponentInChildren<AllianceHospitalDetailRenderer>().m_PlayerName.text);
		BackToCity();
	}

	[Fact]
	public void TheSuperMineRowShowsItsGathering()
	{
		AllianceBuildingGatherDetailDlg dlg = OpenBuilding<AllianceBuildingGatherDetailDlg>("AllianceSuperMine");
		Assert.Equal("(IRW)Super Mine", dlg.title.text);
		Assert.Equal("Lord1001", dlg.container.GetComponentInChildren<AllianceFortressJoinedSlotItem>().playerName.text);
		BackToCity();
	}

	[Fact]
	public void TheWarehouseRowShowsItsDefence()
	{
		AllianceBuildingDefendDetailDlg dlg = OpenBuilding<AllianceBuildingDefendDetailDlg>("AllianceWarehouse");
		Assert.Equal("(IRW)Warehouse", dlg.title.text);
		BackToCity();
	}

	[Fact]
	public void TheTempleUnderConstructionShowsItsConstruction()
	{
		AllianceBuildingConstructDetailDlg dlg = OpenBuilding<AllianceBuildingConstructDetailDlg>("AllianceTemple");
		// A temple under construction opens the construct detail, whose hint shows the
		// construction-speed key.
		Assert.Equal("Temple", dlg.title.text);
		Assert.Equal("alliance_fort_troop_construction_speed_tip", dlg.hint.text);
		BackToCity();
	}

	[Fact]
	public void ThePortalRowShowsThePortal()
	{
		AlliancePortalInfoPopup popup = OpenBuilding<AlliancePortalInfoPopup>("AlliancePortal");
		Assert.Equal("alliance_portal_uppercase_name", popup.dlgTitle.text);
		BackToCity();
	}
}
