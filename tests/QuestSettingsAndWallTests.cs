/*
 * Each test starts from a HUD or city tap and waits for its screen. It then checks state through
 * the dialog's fields, the setting and player data, and the server's recorded calls. Every switch
 * flipped is flipped back, so later tests in the shared collection see the original settings.
 */
using System.Linq;
using UI;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The quest list's tabs, the settings' switches and pages, and the walls' defence screen, reached
/// by taps from the HUD and the city.
/// </summary>
[Collection("Running game")]
public class QuestSettingsAndWallTests
{
	readonly RunningGame game;

	public QuestSettingsAndWallTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheQuestListStaysOnTheEmpireTabAndItsOtherTabsAreComingSoon()
	{
		Tap("QuestBtn");
		QuestDlg quests = WaitFor<QuestDlg>();
		Tap("empireSelctedBt");
		Assert.Equal(0, quests.SelectedIndex);
		foreach (string tab in new[] { "dailyNormalBt", "allianceNormalBt", "vipNormalBt" })
		{
			// Each tab tap must produce the localized coming-soon toast, and the tab's name is the
			// assertion's failure message; the selected index must stay on the first tab.
			Assert.True(EventShopTypingAndButtonTests.Toasts(tab, Utils.XLAT("id_coming_soon")), tab);
			Assert.Equal(0, quests.SelectedIndex);
		}
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheSettingsSwitchesFlipOnATapAndTheEquipmentSwitchIsKeptByTheServer()
	{
		Tap("PlayerInfoBtn");
		Tap("SettingBtn");
		SettingDlg settings = WaitFor<SettingDlg>();
		// The music switch is absent until the settings page is tapped.
		Assert.Null(GameObject.Find("musicOff"));
		Tap("settings");
		bool music = SettingManager.Instance.IsMusicOff;
		Tap("musicOff");
		Assert.Equal(!music, SettingManager.Instance.IsMusicOff);
		// The toggle is the inverse of the music-off flag, so after one tap it equals the old
		// flag.
		Assert.Equal(music, settings.musicOff.value);
		Tap("musicOff");
		Assert.Equal(music, SettingManager.Instance.IsMusicOff);

		Tap("equipmentOn");
		Assert.True(RunFramesUntil(() => !PlayerData.inst.userData.IsSettingOn(1), 10));
		// Switching equipment off sends setting 1 as 0; the second tap turns it back on.
		Assert.Equal(0, (int)game.Calls("Player:setSetting").Last()["params"]["setting"]["1"]);
		Tap("equipmentOn");
		Assert.True(RunFramesUntil(() => PlayerData.inst.userData.IsSettingOn(1), 10));

		// A switch that needs a restart asks first; "no" puts it back.
		bool environment = settings.environmentOff.value;
		Tap("environmentOff");
		Tap("NoBtn");
		// Refusing the restart prompt leaves the toggle at its value from before the tap.
		Assert.Equal(environment, settings.environmentOff.value);

		Tap("backBt");
		Tap("contact_us");
		Assert.True(settings.tabContactUsContent.activeSelf);
		Tap("backBt");
		// Back from a page shows the settings menu again.
		Assert.True(settings.tabSettingMenuContent.activeSelf);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheWallsDefenceScreenPutsOutTheFireAndRaisesTheDefence()
	{
		Tap("walls");
		Tap("CircleMenu_wall_defense");
		WallDefense screen = WaitFor<WallDefense>();
		Assert.True(RunFramesUntil(() => screen.m_Extinguish.isEnabled, 5));
		Tap("m_Extinguish");
		Assert.True(RunFramesUntil(() => !screen.m_Extinguish.isEnabled, 10));
		Assert.True(game.Sent("City:outfire"));

		// The increase (1000) takes the defense to the walls' limit, where the button rests.
		Tap("m_IncreaseDefense");
		Assert.True(RunFramesUntil(() => PlayerData.inst.playerCityData.defenseValue == (long)Utils.GetWallDefenceLimit(), 10));
		Assert.False(screen.m_IncreaseDefense.isEnabled);
		UIManager.inst.CloseDlg();
	}
}
