/*
 * Reaches alliance screens by tapping named objects from the HUD's alliance button, using
 * RunningGame's static helpers. Each test waits for the popup or dialog it expects, reads its
 * labels, then closes popups before the dialog underneath. The fortress test also returns the game
 * to city mode afterwards.
 */
using System.Linq;
using UI;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The alliance's screens behind the buttons of screens the hub leads to, reached by taps from the
/// public HUD's alliance button; the war list is opened as the fallen knight's battle details open it.
/// </summary>
[Collection("Running game")]
public class AllianceWayInTests
{
	public AllianceWayInTests(RunningGame game)
	{
	}

	/// <summary>
	/// Reads the label on the direct child with that name; the child must exist, or this fails on
	/// null.
	/// </summary>
	static string Label(Component screen, string name)
	{
		return screen.transform.Find(name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TheWarRankingsScoreRewardButtonListsTheScoreRewards()
	{
		Tap("AllianceBtn");
		Tap("warRankButton");
		Tap("scoreRewardButton");
		WaitFor<AllianceWarScoreRewardPopup>();
		// Inactive item objects are left out, and the requirement texts are sorted, so display
		// order does not matter. The sort is by string, which is fine here because all three
		// values have four digits.
		Assert.Equal(new[] { "1000", "2000", "3000" }, Object.FindObjectsOfType<AllianceWarScoreRewardItem>().Where(i => i.gameObject.activeInHierarchy)
			.Select(i => i.transform.Find("_labelScoreRequirement").GetComponent<UILabel>().text).OrderBy(s => s));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheBossRankingsRewardButtonListsTheRankRewardsOfTheSummonedBoss()
	{
		Tap("AllianceBtn");
		Tap("bossRankButton");
		Tap("viewRewardBtn");
		AllianceBossRewardsPopup popup = WaitFor<AllianceBossRewardsPopup>();
		AllianceBossRewardItemRenderer[] rows = popup.table.GetComponentsInChildren<AllianceBossRewardItemRenderer>();
		// One reward row is expected for each entry in the boss rank reward config.
		Assert.Equal(ConfigManager.inst.DB_AllianceBossRankReward.GetAllianceBossRankRewardInfoList().Count, rows.Length);
		Assert.Equal("event_ranking_rewards_name", rows[0].title.text);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheFortressAsksBeforeItIsDemolishedAndBeforeItsSuperDefenseTakesTheGold()
	{
		Tap("AllianceBtn");
		Tap("buildingsTab");
		Tap("AllianceFortress");
		AllianceFortressDetailDlg dlg = WaitFor<AllianceFortressDetailDlg>();
		// A non-empty title marks the fortress detail as loaded before its buttons are tapped.
		Assert.True(RunningGame.RunFramesUntil(() => dlg.title.text != "", 10));
		Tap("demolishBtn");
		Assert.NotEmpty(Label(WaitFor<ChooseConfirmationBox>(), "_labelContent"));
		UIManager.inst.CloseAllPopup();

		Tap("superDefenseButton");
		Assert.Equal("500", Label(WaitFor<SuperDoubleButtonPopup>(), "m_coin"));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
		// Switches back to city mode behind the cloud cover, then waits until the city background
		// shows and the cloud is gone, so later tests start in the city.
		UIManager.inst.Cloud.CoverCloud(() => GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode);
		Assert.True(RunningGame.RunFramesUntil(() => CitadelSystem.inst.citybggo.activeSelf && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
	}

	[Fact]
	public void ARallysDetailFromTheWarListSpeedsUpAReinforcementOnItsWay()
	{
		// The dialog opens on the knight tab, and the war toggle tap switches it to the war list.
		UIManager.inst.OpenDlg("Alliance/AllianceWarMainDlg", new AllianceWar_MainDlg.Parameter { selectType = AllianceWar_MainDlg.Parameter.SelectType.knight }, true, true, true);
		Tap("warToggle");
		Tap("cityRallyDefense");
		Assert.Equal("Hawkeye", WaitFor<AllianceRallyDetailPopUp>().rallyInfo.leaderName.text);
		Tap("speedUpBt");
		WaitFor<MarchSpeedUpPopup>();
		Assert.NotNull(GameObject.Find("shop_march_speedup_25"));
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}
}
