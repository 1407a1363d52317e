/*
 * Checks the anniversary mail's details button, a rally's march speed-up, and a hero card item in
 * the shared game. Expected names come from config tables and stored marches, and the server's
 * received calls confirm the requests were sent. Each test closes what it opened.
 */
using System.Collections;
using System.Linq;
using Anniversary;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class AnniversarySpeedUpAndHeroCardTests
{
	readonly RunningGame game;

	public AnniversarySpeedUpAndHeroCardTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheAnniversaryMailsDetailsButtonOpensTheAnniversaryOnItsPackagesWhoseTabsAndSlotsTakeTaps()
	{
		// Opens System mail "Mail_24" through the mail tests' tap helper.
		MailReadTests.TapMail("System", "Mail_24");
		Object.FindObjectOfType<AnnKingArenaOpenCloseMailPopup>().actionButton.gameObject.SendMessage("OnClick");
		AnniversaryMainDlg dlg = Object.FindObjectOfType<AnniversaryMainDlg>();
		Assert.Null(Object.FindObjectOfType<AnnKingArenaOpenCloseMailPopup>());
		Assert.True(dlg.iapPackagePage.activeSelf);
		Assert.False(dlg.tournamentPage.activeSelf);
		Assert.True(RunningGame.RunFramesUntil(() => JArray.Parse(game.Received()).Any(c => (string)c["action"] == "anniversary:getPackageInfo"), 10));
		AnniversaryIapSlot[] slots = dlg.packageTable.GetComponentsInChildren<AnniversaryIapSlot>();
		// The slots are expected in the same order as the config's package list, name for name.
		Assert.Equal(ConfigManager.inst.DB_AnniversaryIapMain.GetAnniversaryIapMainInfoList().Select(p => p.Name), slots.Select(s => s.m_Name.text));

		slots[0].gameObject.SendMessage("OnClick");
		AnniversaryIapPopup popup = Object.FindObjectOfType<AnniversaryIapPopup>();
		Assert.Equal(slots[0].m_Name.text, popup.m_PackageName.text);
		popup.OnClosePressed();

		dlg.tournamentCatalog.gameObject.SendMessage("OnClick");
		Assert.True(dlg.tournamentPage.activeSelf);
		// The expected time text comes from the same formatting call on the payload's tournament
		// start and end times.
		Assert.Equal(AnniversaryIapPayload.Instance.FormatTimeStamp(AnniversaryIapPayload.Instance.TournamentStartTime, AnniversaryIapPayload.Instance.EndTime), dlg.tournamentTime.text);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheRallySlotsSpeedUpListsTheMarchSpeedUpsHeldAndUsingOneBringsTheMarchSooner()
	{
		UIManager.inst.OpenDlg("Alliance/AllianceWarMainDlg", new AllianceWar_MainDlg.Parameter { selectType = AllianceWar_MainDlg.Parameter.SelectType.war });
		AllianceWar_MainDlg war = Object.FindObjectOfType<AllianceWar_MainDlg>();
		Assert.True(RunningGame.RunFramesUntil(() => war.table.GetComponentsInChildren<AllianceWar_MainDlg_City_Rally_Defense>().Length == 1, 10));
		war.table.GetComponentsInChildren<AllianceWar_MainDlg_City_Rally_Defense>()[0].OnDetailClick();
		// Exactly one joined slot shows a speed-up button, and Single fails if there are none or
		// several.
		AllianceRallyJoinedSlotItem slot = Object.FindObjectOfType<AllianceRallyDetailPopUp>().slotContainer.tabel.GetComponentsInChildren<AllianceRallyJoinedSlotItem>().Single(s => s.speedUpBt.gameObject.activeSelf);
		slot.Speeduphandler();

		MarchSpeedUpPopup popup = Object.FindObjectOfType<MarchSpeedUpPopup>();
		// March 704's end time is saved before the item is used, so a later, earlier end time
		// shows the speed-up took effect.
		long end = DBManager.inst.DB_March.Get(704).endTime;
		// Item labels are named by item ID, so the held speed-ups are listed by name.
		Assert.Equal(new[] { "shop_march_speedup_25", "shop_march_speedup_50" }, popup.items.grid.GetComponentsInChildren<UILabel>().Select(l => l.name));
		popup.items.grid.transform.Find("shop_march_speedup_50").gameObject.SendMessage("OnClick");
		Assert.True(RunningGame.RunFramesUntil(() => DBManager.inst.DB_March.Get(704).endTime < end, 10));
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "Item:useConsumableItem" && (long?)c["params"]["march_id"] == 704);
		// After use, the 50 item is no longer listed, leaving only the 25 one.
		Assert.Equal(new[] { "shop_march_speedup_25" }, popup.items.grid.GetComponentsInChildren<UILabel>().Select(l => l.name));
		popup.OnCloseClicked();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AHeroCardShowsTheHeroItGaveAsNewAndItsCloseButtonClosesTheDraw()
	{
		// Using item 2611 opens the lucky-draw dialog, which should show hero 2 marked as new.
		ItemBaseUse.Create(2611).UseItem();
		Assert.True(RunningGame.RunFramesUntil(() => Object.FindObjectOfType<HeroRecruitLuckyDrawDialog>() != null, 10));
		HeroRecruitLuckyDrawDialog dlg = Object.FindObjectOfType<HeroRecruitLuckyDrawDialog>();
		Assert.Equal(ConfigManager.inst.DB_ParliamentHero.Get(2).Name, dlg.heroName.text);
		Assert.True(dlg.newMark.activeSelf);
		Assert.False(dlg.buttonRoot.activeSelf);

		dlg.closeButton.gameObject.SendMessage("OnClick");
		// Closing deactivates the dialog's object, which is what this checks.
		Assert.False(dlg.gameObject.activeSelf);
	}
}
