/*
 * Each test taps and types through RunningGame's static helpers, imported with using static, and
 * then waits frames for the player's or the city's data to change. Sent counts matches in the
 * whole log of requests, so tests compare counts taken before and after an action. Renames are
 * undone by a second rename. The sign-in test resets the tutorial at its end, because the other
 * tests of the shared game expect the starting names and a running tutorial.
 */
using System.Text.RegularExpressions;
using DB;
using UI;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The city's jobs done as the player does them, by taps and typing from their ways in: the
/// player's and the city's names and the motto, a building's upgrade and destroy choice, training,
/// a talent, a wish and the daily sign-in.
/// </summary>
[Collection("Running game")]
public class CityTypingAndButtonTests
{
	readonly RunningGame game;

	public CityTypingAndButtonTests(RunningGame game)
	{
		this.game = game;
	}

	/// <summary>
	/// Counts the requests with this action so far, by matching the action field in the log's JSON
	/// text.
	/// </summary>
	int Sent(string action)
	{
		return Regex.Matches(game.Received(), "\"action\":\"" + action + "\"").Count;
	}

	[Fact]
	public void TypingInTheProfilesPopupsRenamesThePlayerAndSetsTheMotto()
	{
		// Kept so that the name can be put back at the end.
		string name = PlayerData.inst.userData.userName;
		Tap("PlayerInfoBtn");
		Tap("RenameBtn");
		Type("m_Input", "Typed Hero");
		// The typed text shows in the input's label before it is submitted.
		Assert.Equal("Typed Hero", WaitFor<PlayerProfileRenamePopup>().m_Input.label.text);
		Tap("SubmitBtn");
		Assert.True(RunFramesUntil(() => PlayerData.inst.userData.userName == "Typed Hero", 10));
		Tap("RenameBtn");
		Type("m_Input", name);
		Tap("SubmitBtn");
		Assert.True(RunFramesUntil(() => PlayerData.inst.userData.userName == name, 10));

		Tap("ChangeMottoBtn");
		Type("m_Input", "Onward");
		Tap("SubmitBtn");
		// The motto is stored as the user's signature.
		Assert.True(RunFramesUntil(() => PlayerData.inst.userData.signature == "Onward", 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TypingInTheStrongholdsRenameRenamesTheCity()
	{
		// Kept so that the city's name can be put back.
		string name = PlayerData.inst.playerCityData.cityName;
		Tap("stronghold");
		Tap("CircleMenu_info");
		Tap("RenameCityBtn");
		Type("m_NameInput", "Typed Town");
		Tap("ConfirmBtn");
		Assert.True(RunFramesUntil(() => PlayerData.inst.playerCityData.cityName == "Typed Town", 10));
		Tap("stronghold");
		Tap("CircleMenu_info");
		Tap("RenameCityBtn");
		Type("m_NameInput", name);
		Tap("ConfirmBtn");
		Assert.True(RunFramesUntil(() => PlayerData.inst.playerCityData.cityName == name, 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AnEmptyNameAndACountOf0SendNothing()
	{
		int names = Sent("Player:changeName");
		int trainings = Sent("City:trainTroop");
		Tap("PlayerInfoBtn");
		Tap("RenameBtn");
		Type("m_Input", "");
		Tap("SubmitBtn");
		// Its condition never holds, so only one frame passes; the rename popup must still be open
		// then.
		RunFramesUntil(() => false, 1);
		Assert.NotNull(Object.FindObjectOfType<PlayerProfileRenamePopup>());
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();

		Tap("barracks");
		Tap("CircleMenu_train");
		Type("count", "0");
		Tap("trainButton");
		RunFramesUntil(() => false, 1);
		Assert.NotNull(Object.FindObjectOfType<TrainTroopDlg>());
		// Neither the empty name nor the count of 0 added a request.
		Assert.Equal(names, Sent("Player:changeName"));
		Assert.Equal(trainings, Sent("City:trainTroop"));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void TheUpgradesBuildTapTakesTheBarracksUpALevel()
	{
		int level = CitadelSystem.inst.GetBuildingByType("barracks").mBuildingItem.mLevel;
		Tap("barracks");
		Tap("CircleMenu_upgrade");
		Tap("buildButton");
		// The upgrade raises the barracks' level by one, and the construction screen closes.
		Assert.True(RunFramesUntil(() => CitadelSystem.inst.GetBuildingByType("barracks").mBuildingItem.mLevel == level + 1, 10));
		Assert.Null(Object.FindObjectOfType<BuildingConstruction>());
	}

	[Fact]
	public void TrainingSendsTheTypedCount()
	{
		Tap("barracks");
		Tap("CircleMenu_train");
		Type("count", "10");
		Assert.Equal("10", WaitFor<TrainTroopDlg>().count.label.text);
		Tap("trainButton");
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<TrainTroopDlg>() == null, 10));
		// The pattern's [^}]* keeps the count 10 inside the trainTroop request's params object.
		Assert.Matches("\"action\":\"City:trainTroop\",\"params\":{[^}]*\"count\":10", game.Received());
	}

	[Fact]
	public void ATalentIsLearnedFromItsSlotOnTheTree()
	{
		Tap("TalentBtn");
		Tap("TreeTag1");
		Tap("Talent_slot_102");
		TalentEnhanceDlg popup = WaitFor<TalentEnhanceDlg>();
		// Slot 102 starts at 0 of 1; learning it makes it 1/1 and owns talent 4.
		Assert.Equal("0/1", popup.talentLevel.text);
		Tap("learnButton");
		Assert.True(RunFramesUntil(() => popup.talentLevel.text == "1/1", 10));
		Assert.True(DBManager.inst.DB_Talent.IsTalentOwned(4));
		UIManager.inst.ClosePopup(popup.ID);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AWishAddsTheWellsWoodToTheCity()
	{
		Tap("wish_well");
		Tap("CircleMenu_wish");
		// The well's gem count arrives with its data, and a wish spends one gem.
		Assert.True(RunFramesUntil(() => WishWellPayload.Instance.gems > 0, 10));
		int gems = WishWellPayload.Instance.gems;
		double wood = PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD);
		Tap("woodButton");
		Assert.True(RunFramesUntil(() => WishWellPayload.Instance.gems == gems - 1, 10));
		// Wood rises by the wood amount of the level 1 well.
		Assert.True(RunFramesUntil(() => wood + ConfigManager.inst.DB_WishWell.GetWishWellDataByLevel(1).Wood == PlayerData.inst.playerCityData.resources.GetCurrentResource(CityResourceInfo.ResourceType.WOOD), 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AFarmsDestroyAsksForMoreQueueWhileTheStrongholdIsBuilding()
	{
		Tap("farm");
		Tap("CircleMenu_info");
		Tap("rightBtn");
		WaitFor<BuildingInfoMoreInfoBasePopup>();
		UIManager.inst.CloseAllPopup();
		Tap("leftBtn");
		Tap("NormalBtn");
		Tap("DestroyBtn");
		// Counted just before the queue popup, so only the queue purchase adds to it.
		int buys = Sent("Item:buyAndUseConsumableItem");
		WaitFor<BuildQueuePopup>();
		Tap("BuyQueueBtn");
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<BuildQueuePopup>() == null, 10));
		// Buying the queue sent one buy-and-use request.
		Assert.Equal(buys + 1, Sent("Item:buyAndUseConsumableItem"));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void AfterTheTutorialAndTheRealNameFormWhichAsksForACodeOnceFilledInTheDailySignInCollectsTheDaysDrop()
	{
		Tap("PlayerInfoBtn");
		// Taps the tutorial's NPC until the tutorial ends, waiting for each step to change, since
		// the settings come after it.
		while (TutorialManager.Instance.IsRunning)
		{
			string step = TutorialManager.Instance.TutorialDialogObj.Data.name;
			Tap("npcGroup");
			Assert.True(RunFramesUntil(() => !TutorialManager.Instance.IsRunning || TutorialManager.Instance.TutorialDialogObj.Data.name != step, 5));
		}
		Tap("SettingBtn");
		Tap("real_name_authentication");
		// The code's button is disabled until the name, the ID number and the phone number are valid.
		Tap("sendButton");
		RunFramesUntil(() => false, 1);
		// Nothing was sent while the form was empty.
		Assert.Equal(0, Sent("UserIdentity:sentCertCode"));
		Type("userName", "李明");
		Type("userCard", "110101199001011237");
		Type("userTel", "13800000000");
		// A valid number whose check letter is typed small is taken too.
		Type("userCard", "11010119900101004x");
		Assert.True(GameObject.Find("sendButton").GetComponent<UIButton>().isEnabled);
		// Back to the number ending in a digit before sending.
		Type("userCard", "110101199001011237");
		Tap("sendButton");
		Assert.True(RunFramesUntil(() => Sent("UserIdentity:sentCertCode") == 1, 10));
		// The code request carries the typed phone number.
		Assert.Equal("13800000000", (string)game.Calls("UserIdentity:sentCertCode")[0]["params"]["tel"]);
		Tap("BackBtn");
		SignPopup popup = WaitFor<SignPopup>();
		// The first day's slot opens its reward popup.
		Tap("m_Slots0");
		WaitFor<SignRewardPopup>();
		// A reward's press, release and tap: its tip shows at once.
		Tap("m_ItemPrefab(Clone)");
		string tip = GameObject.Find("m_ItemPrefab(Clone)").GetComponent<SignRewardItemRenderer>().GetItemStaticInfo().LocName;
		// The toast starts with the tapped item's localized name.
		Assert.True(RunFramesUntil(() => UIManager.inst.toast.label.text.StartsWith(tip), 10));
		Tap("ClosePopupBtn");
		// Yesterday was the streak's first day: today's is the second, whose drop is 3 of item 2102.
		long wood = DBManager.inst.DB_Item.GetQuantity(2102);
		Tap("m_Collect");
		Assert.True(RunFramesUntil(() => Utils.IsSignedIn(), 10));
		Assert.Equal(wood + 3, DBManager.inst.DB_Item.GetQuantity(2102));
		// Collect is disabled once today is signed in.
		Assert.False(popup.m_Collect.isEnabled);
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();

		// A new player's tutorial again, as the other tests find it.
		NewTutorial.Instance.SetTutorialProgress(new NewTutorialRecord());
		// CheckTutorial starts the tutorial again from the reset progress.
		CitadelSystem.inst.CheckTutorial();
		Assert.True(RunFramesUntil(() => TutorialManager.Instance.IsRunning, 5));
	}
}
