/*
 * Drives the HUD by sending Unity's OnClick message to buttons found by name, then polls frames
 * until a dialog of the expected type exists. One test walks a table of button names and dialog
 * types and closes each dialog before the next tap; the other follows a chain from the profile
 * through settings to the account screen.
 */
using System;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class HudButtonTests
{
	/// <summary>
	/// The shared game comes from the xUnit collection fixture, and these tests use it only through
	/// static members, so nothing is kept.
	/// </summary>
	public HudButtonTests(RunningGame game)
	{
	}

	static void Tap(string name)
	{
		// GameObject.Find only returns active objects, so a hidden or missing button makes this
		// call throw instead of tapping.
		GameObject.Find(name).SendMessage("OnClick");
	}

	static bool Shows(Type screen)
	{
		return RunningGame.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType(screen) != null, 10);
	}

	[Fact]
	public void EachOfThePublicHudsButtonsOpensItsScreen()
	{
		// The tutorial's alliance step finds the button by its path.
		Assert.Same(GameObject.Find("AllianceBtn"), GameObject.Find("UIManager/UI Root/UI2DCamera/PublicHUD(Clone)/PART_COMMON/BottomButtonBar/Grid/AllianceBtn"));
		var buttons = new[]
		{
			Tuple.Create("PlayerInfoBtn", typeof(PlayerProfileDlgDetail)),
			Tuple.Create("MailBtn", typeof(MailMainDlg)),
			Tuple.Create("AllianceBtn", typeof(AllianceDlg)),
			Tuple.Create("QuestBtn", typeof(QuestDlg)),
			Tuple.Create("TalentBtn", typeof(TalentTreeDlg)),
			Tuple.Create("VipBtn", typeof(VIPBacePopup)),
			Tuple.Create("IAPStoreBtn", typeof(IAPStoreDialog)),
			Tuple.Create("ActivityBtn", typeof(ActivityMainDlg)),
		};
		foreach (var button in buttons)
		{
			Tap(button.Item1);
			// The button's name is the failure message, so a failing row names the button that
			// opened nothing.
			Assert.True(Shows(button.Item2), button.Item1);
			UIManager.inst.CloseDlg();
		}
	}

	[Fact]
	public void TheProfilesSettingsButtonLeadsToTheAccountScreen()
	{
		Tap("PlayerInfoBtn");
		Assert.True(Shows(typeof(PlayerProfileDlgDetail)));
		Tap("SettingBtn");
		Assert.True(Shows(typeof(SettingDlg)));
		Tap("account");
		Assert.True(Shows(typeof(AccountDialog)));
		UIManager.inst.CloseDlg();
	}
}
