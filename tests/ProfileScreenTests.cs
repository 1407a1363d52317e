/*
 * Opens profile-related screens on the shared game and checks what they show or send. The own
 * profile shows the player's name, power and self view. A portrait change reaches the server and
 * returns to the profile. Activating a lord title empties the Properties bonus cache and sets the
 * attack benefit. A gold label follows a shop purchase.
 */
using System.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class ProfileScreenTests
{
	readonly RunningGame game;

	public ProfileScreenTests(RunningGame game)
	{
		this.game = game;
	}

	[Fact]
	public void TheProfileOpenedAfterReplacingGearShowsThePlayersNameAndPower()
	{
		// The forge popup opens the profile with no parameter: the player's own.
		UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlg", null);
		PlayerProfileDlgDetail profile = Object.FindObjectOfType<PlayerProfileDlgDetail>();
		// The labels are polled over frames rather than read at once, with up to 10 seconds for
		// the name to appear.
		Assert.True(RunningGame.RunFramesUntil(() => profile.info.nameValue.text == PlayerData.inst.userData.userName, 10));
		Assert.Equal(PlayerData.inst.userData.power.ToString(), profile.info.powerValue.text);
		Assert.True(profile.selfView.activeSelf);
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void ChangingThePortraitReachesTheServerAndChangesTheUserRow()
	{
		UIManager.inst.OpenDlg("PlayerProfile/PlayerProfileDlg", null);
		Object.FindObjectOfType<PlayerProfileDlgDetail>().OnChangePortraitClick();
		PlayerProfileChangePortraitDlg portraits = Object.FindObjectOfType<PlayerProfileChangePortraitDlg>();
		// Picks a portrait other than the current one so that the change is observable: a player
		// on 3 moves to 4, and any other moves to 3.
		int portrait = PlayerData.inst.userData.portrait == 3 ? 4 : 3;
		portraits.portraits[portrait].gameObject.SendMessage("OnClick");
		portraits.OnConfirmBtnClick();
		Assert.True(RunningGame.RunFramesUntil(() => PlayerData.inst.userData.portrait == portrait, 10));
		Assert.Contains("\"portrait\":" + portrait, game.Received());
		Assert.True(RunningGame.RunFramesUntil(() => UIManager.inst.IsTheCurrentDialog("PlayerProfile/PlayerProfileDlg"), 10));
		UIManager.inst.CloseDlg();
	}

	[Fact]
	public void WearingALordTitleChangesTheBenefitRowAndDropsTheCachedBonus()
	{
		Properties properties = new Properties(1);
		properties.EffectiveBonus("prop_army_attack_percent");
		// Reads the private cache by reflection. One EffectiveBonus lookup leaves exactly one
		// entry, and activating the title must then clear it.
		System.Collections.IList cached = (System.Collections.IList)typeof(Properties).GetField("_effectiveValues", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(properties);
		Assert.Single(cached);

		UIManager.inst.OpenPopup("LordTitle/LordTitleDetailPopup", new LordTitleDetailPopup.Parameter { lordTitleId = 1 });
		Object.FindObjectOfType<LordTitleDetailPopup>().OnActivateAvatorClick();
		Assert.True(RunningGame.RunFramesUntil(() => cached.Count == 0, 10));
		// The third argument is a decimal precision, so the total must round to 0.030.
		Assert.Equal(0.03f, DB.DBManager.inst.DB_Local_Benefit.Get("prop_army_attack_percent").total, 3);
	}

	[Fact]
	public void GoldSpentOnTheServerShowsInTheItemPanel()
	{
		ItemSelect panel = new GameObject("ItemSelect").AddComponent<ItemSelect>();
		panel.goldVal = panel.gameObject.AddComponent<UILabel>();
		// A condition that is never true just runs frames for a tenth of a second, so the new
		// panel gets time to start before gold is read.
		RunningGame.RunFramesUntil(() => false, 0.1);
		long gold = PlayerData.inst.userData.currency.gold;
		// Buys a five-minute speed-up (10 gold) and uses it.
		ItemBag.Instance.BuyAndUseShopItem(3, 1, null, null);
		// The expected text is the old gold less 10, grouped with invariant commas: 12345 would
		// become 12,335.
		Assert.True(RunningGame.RunFramesUntil(() => panel.goldVal.text == (gold - 10).ToString("N0", System.Globalization.CultureInfo.InvariantCulture), 10));
		Object.Destroy(panel.gameObject);
	}
}
