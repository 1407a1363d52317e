/*
 * Types into fields and taps buttons of the mail, alliance and alliance war screens as a player
 * would, starting from the HUD, and checks both screen state and the calls the game recorded. Most
 * tests count a kind of call before acting and compare afterwards, so calls left by earlier tests
 * in the collection do not change the result. WithoutAlliance clears the cached user's alliance id
 * for the taps, then restores it and closes the screens in finally. Several tests first try an
 * input with no text, no amount, a blank post or an empty name, then assert that only the later
 * valid attempt produced a call.
 */
using System;
using Object = UnityEngine.Object;
using System.Linq;
using DB;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;
using static RunningGame;

/// <summary>
/// The mail's, the alliance's and the alliance war's buttons and typed fields, reached by taps from
/// the public HUD, as the player's click and type lines reach them.
/// </summary>
[Collection("Running game")]
public class AllianceMailTypingAndButtonTests
{
	readonly RunningGame game;

	public AllianceMailTypingAndButtonTests(RunningGame game)
	{
		this.game = game;
	}

	internal static void CloseAll()
	{
		UIManager.inst.CloseAllPopup();
		UIManager.inst.CloseDlg();
	}

	/// <summary>Runs the taps as a player of no alliance (the join list's way in), then gives the alliance back.</summary>
	static void WithoutAlliance(Action taps)
	{
		UserData user = DBManager.inst.DB_User.Get(PlayerData.inst.uid);
		long alliance = user.allianceId;
		user.allianceId = 0;
		try
		{
			taps();
		}
		finally
		{
			user.allianceId = alliance;
			CloseAll();
		}
	}

	[Fact]
	public void TheMailEditorMarksATickedMailReadAndClaimsTheAttachmentsOfAllMails()
	{
		int tagged = game.Calls("Mail:tagRead").Length;
		Tap("MailBtn");
		Tap("BattleReport");
		Tap("selectToggle");
		Tap("MarkReadBtn");
		Assert.True(RunFramesUntil(() => game.Calls("Mail:tagRead").Length > tagged, 10));
		// The first mail id of the latest tagRead call must now be marked read in the local mail
		// data.
		long first = (long)game.Calls("Mail:tagRead").Last()["params"]["mail_ids"][0];
		Assert.True(PlayerData.inst.mail.GetMailById(first).isRead);

		Tap("selectToggle");
		Tap("SelectAllBtn");
		Tap("ReceiveAllBtn");
		// The wait is on mail 10's local attachment status, and then its id must appear in the
		// latest batch claim call.
		Assert.True(RunFramesUntil(() => PlayerData.inst.mail.GetMailById(10).attachment_status == (int)AttachmentStatus.Received, 10));
		Assert.Contains(10L, game.Calls("Mail:batchGainAttachment").Last()["params"]["mail_ids"].Select(i => (long)i));
		CloseAll();
	}

	[Fact]
	public void TheComposerSendsTheTypedTextToTheTypedRecipientAndNothingWithoutText()
	{
		int sent = game.Calls("Mail:sendMail").Length;
		Tap("MailBtn");
		Tap("composeBtn");
		Type("m_RecipientInput", "Lord1002");
		// This first send has a recipient but no text. Assert.Single below confirms that it sent
		// nothing.
		Tap("SendBtn");
		Type("m_ContentInput", "Hold the pass");
		Tap("SendBtn");
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<MailComposeDlg>() == null, 10));
		// Exactly one sendMail after the baseline means the text-less tap produced no call.
		JToken mail = Assert.Single(game.Calls("Mail:sendMail").Skip(sent));
		Assert.Equal("Hold the pass", (string)mail["params"]["text"]);
		Assert.Equal(1002, (long)mail["params"]["to_uids"][0]);
		CloseAll();
	}

	[Fact]
	public void TheTradeDialogAsksForHelpAndSendsTheTypedAmountsButNoneWithoutAmounts()
	{
		int asked = game.Calls("Alliance:askForTradeHelp").Length;
		Tap("AllianceBtn");
		Tap("tradeButton");
		Tap("mRequestBtn");
		Assert.True(RunFramesUntil(() => game.Calls("Alliance:askForTradeHelp").Length == asked + 1, 10));

		int sent = game.Calls("Alliance:sendTradeHelp").Length;
		Tap("mSendBtn");
		// The send button starts disabled. The tap before any amount is typed must not send, which
		// sent + 1 below confirms.
		Assert.False(WaitFor<AllianceSendResources>().sendButton.isEnabled);
		Tap("sendButton");
		Type("woodInput", "1000");
		Tap("sendButton");
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<AllianceSendResources>() == null, 10));
		JToken[] sends = game.Calls("Alliance:sendTradeHelp");
		Assert.Equal(sent + 1, sends.Length);
		Assert.Equal(1000, (long)sends.Last()["params"]["resource"]["wood"]);
		CloseAll();
	}

	[Fact]
	public void TheAnnouncementSendsWhatIsTyped()
	{
		// The second round sets the announcement back to "Welcome", the text AllianceHubTests
		// expects to find.
		foreach (string text in new[] { "Meet at the fortress", "Welcome" })
		{
			Tap("AllianceBtn");
			Tap("announcementButton");
			Type("inputLabel", text);
			Tap("confirmBtn");
			Assert.True(RunFramesUntil(() => PlayerData.inst.allianceData.publicMessage == text, 10));
			CloseAll();
		}
		// Reverse().ElementAt(1) picks the second-last announcement call, which belongs to the
		// first round.
		Assert.Equal("Meet at the fortress", (string)game.Calls("Alliance:updateAnnouncement").Reverse().ElementAt(1)["params"]["content"]);
	}

	[Fact]
	public void WithoutAnAllianceTheTypedSearchFindsItAndTheBoardPostsTheTypedText()
	{
		WithoutAlliance(() =>
		{
			Tap("AllianceBtn");
			AllianceJoinDlg list = WaitFor<AllianceJoinDlg>();
			// A name with no match shows the not-found panel before the real search is tried.
			Type("m_SearchInput", "Nobody");
			Tap("m_SearchButton");
			Assert.True(RunFramesUntil(() => list.m_NoAllianceFound.activeSelf, 10));
			Type("m_SearchInput", "Hawks");
			Tap("m_SearchButton");
			// The item prefab is itself a search row renderer, so it is left out before comparing
			// names with the single expected result.
			Assert.True(RunFramesUntil(() => list.GetComponentsInChildren<AllianceSearchItemRenderer>().Where(r => r.gameObject != list.m_AllianceItemPrefab)
				.Select(r => r.AllianceName).SequenceEqual(new[] { "Silver Hawks" }), 10));
			Assert.Contains(game.Calls("Alliance:searchAllianceByUser"), c => (string)c["params"]["context"] == "Hawks");
			UIManager.inst.CloseAllPopup();

			Tap("m_AllianceItemPrefab");
			Tap("boardButton");
			// A blank post is tried first. The Assert.Single below confirms that only the typed
			// text was posted.
			Type("m_Input", " ");
			Tap("postButton");
			Type("m_Input", "Room for one more?");
			Tap("postButton");
			Assert.True(RunFramesUntil(() => game.Calls("Mail:sendAllianceMail").Length > 0, 10));
			Assert.Equal("Room for one more?", (string)Assert.Single(game.Calls("Mail:sendAllianceMail"))["params"]["text"]);
		});
	}

	[Fact]
	public void WithoutAnAllianceCreatingSendsTheTypedNameAndTagButNothingWithAnEmptyName()
	{
		WithoutAlliance(() =>
		{
			int created = game.Calls("Alliance:createAlliance").Length;
			Tap("AllianceBtn");
			WaitFor<AllianceJoinDlg>();
			UIManager.inst.CloseAllPopup();
			// The gold create button is tapped when it is present, and the plain one otherwise.
			Tap(GameObject.Find("m_CreateGoldButton") != null ? "m_CreateGoldButton" : "m_CreateButton");
			WaitFor<AllianceCreatePopup>();
			Type("m_TagInput", "DWN");
			// Tapping create with only a tag typed must send nothing, which the Single check on
			// the calls after the baseline confirms.
			Tap("createButton");
			Type("m_NameInput", "Dawn Riders");
			Tap("createButton");
			Assert.True(RunFramesUntil(() => game.Calls("Alliance:createAlliance").Length > created, 10));
			JToken create = Assert.Single(game.Calls("Alliance:createAlliance").Skip(created));
			Assert.Equal("Dawn Riders", (string)create["params"]["name"]);
			Assert.Equal("DWN", (string)create["params"]["acronym"]);
		});
	}

	[Fact]
	public void WithoutAnAllianceTheHudsJoinEntryJoinsTheRecommendedAlliance()
	{
		WithoutAlliance(() =>
		{
			Tap("AllianceJoin");
			WaitFor<AllianceRecommendationGoldEntryPopup>();
			Tap("joinButton");
			Assert.True(RunFramesUntil(() => game.Calls("Alliance:joinAlliance").Any(), 10));
		});
	}

	[Fact]
	public void TheBossListsInformationButtonTurnsTheBossCardToItsRewards()
	{
		Tap("ActivityBtn");
		Tap("Event_AllianceBoss");
		AllianceBossItem boss = WaitFor<AllianceBossListDlg>().GetComponentsInChildren<AllianceBossItem>().First();
		Tap("informationButton");
		// The information button flips the card: the front root is hidden and the back root shown.
		Assert.True(RunFramesUntil(() => !boss.transform.Find("m_rootFront").gameObject.activeSelf && boss.transform.Find("m_rootBack").gameObject.activeSelf, 10));
		CloseAll();
	}

	[Fact]
	public void TheWarRankingsOpenARowAndTrackTheOtherAlliancesMembers()
	{
		Tap("AllianceBtn");
		Tap("warRankButton");
		Tap("goBackHomeButton");
		Tap("openButton");
		Tap("_buttonTraceMemberLocation");
		AllianceWarTrackSlot member = WaitFor<AllianceWarTrackSlot>();
		Assert.Equal("Hawkeye", member.transform.Find("_labelName").GetComponent<UILabel>().text);
		// The track load and, later, the start-track call both carry the other alliance's id.
		Assert.Equal(202, (long)game.Calls("AC:loadTrack").Last()["params"]["opp_alliance_id"]);
		// The baseline is taken after the first load, so the refresh must add at least one more
		// call.
		int loads = game.Calls("AC:loadTrack").Length;
		Tap("_buttonTrackingRefresh");
		Assert.True(RunFramesUntil(() => game.Calls("AC:loadTrack").Length > loads, 10));
		Tap("trackButton");
		// After trackButton, the member's slot must show its location-known object.
		Assert.True(RunFramesUntil(() => Object.FindObjectOfType<AllianceWarTrackSlot>().transform.Find("_objLocationKnown").gameObject.activeSelf, 10));
		Assert.Equal(202, (long)game.Calls("AC:startTrack").Last()["params"]["opp_alliance_id"]);
		CloseAll();
	}

	[Fact]
	public void TheLeaderSharesTheWarsRewardToTheFirstMember()
	{
		Tap("ActivityBtn");
		Tap("Event_AlianceWar");
		Tap("ViewScoreBtn");
		AllianceRewardDistributionPopup share = WaitFor<AllianceRewardDistributionPopup>();
		Assert.True(RunFramesUntil(() => share.rightGrid.GetComponentsInChildren<AllianceRewardItemRender>().Length == 3, 10));
		Tap("rewardTemplate(Clone)");
		Tap("distributeBtn");
		Assert.True(RunFramesUntil(() => game.Calls("AC:assignAllianceReward").Any(), 10));
		// The reward list is read back through game.Call, and its first entry must now carry the
		// uid expected for the first member.
		Assert.Equal(1001, (long)JObject.Parse(game.Call("AC", "getAllianceReward"))["payload"]["reward_list"][0]["uid"]);
		CloseAll();
	}

	[Fact]
	public void ThePortalsDemolishAsksAndItsConfirmSendsTheTakeBack()
	{
		Tap("AllianceBtn");
		Tap("buildingsTab");
		Tap("AlliancePortal");
		WaitFor<AlliancePortalInfoPopup>();
		Tap("demolishBtn");
		WaitFor<ChooseConfirmationBox>();
		// The portal's box has its confirm on the right.
		Tap("rightButton");
		// Matching on x and y picks out the portal's takeback from other takeback calls, such as
		// the hospital's in AllianceHandlerTests.
		Assert.True(RunFramesUntil(() => game.Calls("Map:takeBackAllianceBuilding").Any(c => (long)c["params"]["x"] == 110 && (long)c["params"]["y"] == 112), 10));
		CloseAll();
		// The portal row moved the view to the world map, so this switches back to city mode the
		// same way BackToCity in AllianceHubTests does.
		UIManager.inst.Cloud.CoverCloud(() => GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode);
		Assert.True(RunFramesUntil(() => CitadelSystem.inst.citybggo.activeSelf && !UIManager.inst.Cloud.gameObject.activeSelf, 10));
	}
}
