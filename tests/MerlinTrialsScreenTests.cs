/*
 * Runs a Merlin trial battle from its march dialog through the war report to the chest, and opens
 * the tower's battle log and its report. Dialogs and popups are opened straight through UIManager
 * with their parameters. The callbacks passed in record when the battle finishes and when the
 * chest is collected, and the waits poll on them.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class MerlinTrialsScreenTests
{
	readonly RunningGame game;

	public MerlinTrialsScreenTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void AMarchOnTheFirstTrialSendsThePickedTroopsAndUnlocksTheNextThenItsChestIsCollected()
	{
		Assert.Equal(MerlinMonsterStatus.locked, MerlinTrialsHelper.inst.GetMonsterStatus(2));
		long finished = 0;
		UIManager.inst.OpenDlg("MerlinTrials/MerlinTrialsMarchAllocDlg", new MerlinTrialsMarchAllocDialog.Parameter { battleId = 1, onBattleFinishCallback = id => finished = id }, true, true, true);
		MerlinTrialsMarchAllocDialog dlg = Object.FindObjectOfType<MerlinTrialsMarchAllocDialog>();
		dlg.troopSlider.value = 0.5f;
		// OnSliderChange is called by hand after the value is set, and the half-way slider shows
		// 250 troops.
		dlg.OnSliderChange();
		Assert.Equal("250", dlg.troopCount.text);

		dlg.OnMarchClick();
		Assert.True(RunningGame.RunFramesUntil(() => finished == 1, 10));
		// The 250 troops go out as 200 infantry and 50 cavalry in the MerlinTrials:attack call.
		Assert.Contains(JArray.Parse(game.Received()), c => (string)c["action"] == "MerlinTrials:attack" && (long)c["params"]["troops"]["infantry_t1"] == 200 && (long)c["params"]["troops"]["cavalry_t1"] == 50);
		Assert.NotNull(Object.FindObjectOfType<MerlinTrialsWarReportPopup>());
		Assert.Equal(MerlinMonsterStatus.can_attack, MerlinTrialsHelper.inst.GetMonsterStatus(2));
		UIManager.inst.ClosePopup(Object.FindObjectOfType<MerlinTrialsWarReportPopup>().ID);

		// Null until the callback runs, so a false result is told apart from no reply.
		bool? collected = null;
		MerlinTrialsChestPopup chest = (MerlinTrialsChestPopup)UIManager.inst.OpenPopup("MerlinTrials/MerlinTrialsChestPopup", new MerlinTrialsChestPopup.Parameter { merlinMainInfo = ConfigManager.inst.DB_MerlinTrialsMain.Get(1), chestStatus = MerlinTrialsHelper.inst.GetChestStatus(1), onChestCollected = ret => collected = ret });
		chest.OnCollectClick();
		Assert.True(RunningGame.RunFramesUntil(() => collected == true, 10));
		Assert.Equal(MerlinChestStatus.claimed, MerlinTrialsHelper.inst.GetChestStatus(1));
	}

	[Fact]
	public void TheTowerBattleLogShowsTheNewestFightFirstAndOpensItsReport()
	{
		MerlinTower.MerlinTowerWarLogPop log = (MerlinTower.MerlinTowerWarLogPop)UIManager.inst.OpenPopup("MerlinTower/MerlinTowerWarLogPop", new MerlinTower.MerlinTowerWarLogPop.Parameter { PageIndex = 1 });
		// The page label starts empty, so its first text shows that the log has loaded.
		Assert.True(RunningGame.RunFramesUntil(() => log.pageLabel.text != "", 10));
		Assert.True(log.viewButton.isEnabled);
		Assert.Equal("1/1", log.pageLabel.text);
		log.OnViewClick();
		MerlinTower.MerlinTowerWarReportPopup report = Object.FindObjectOfType<MerlinTower.MerlinTowerWarReportPopup>();
		Assert.Equal(ScriptLocalizationOf("alliance_battles_uppercase_defeat"), report.title.text);
		UIManager.inst.ClosePopup(report.ID);
		UIManager.inst.ClosePopup(log.ID);
	}

	static string ScriptLocalizationOf(string key)
	{
		// Looks the key up through I2 Localization, so the title is compared to the text in the
		// running language.
		return I2.Loc.ScriptLocalization.Get(key, true);
	}
}
