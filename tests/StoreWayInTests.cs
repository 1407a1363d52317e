/*
 * Reaches the package detail popup from the HUD's store button and checks its gold count. It then
 * loads the cn server channel the way StoreChannelTests does and taps buy. It picks WeChat in the
 * payment mode popup and waits up to 20 seconds for the WeChat failure to be logged. The packaged
 * settings and payment manager are restored in finally even if an assert fails.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UI;
using UnityEngine;
using Xunit;

[Collection("Running game")]
public class StoreWayInTests
{
	public StoreWayInTests(RunningGame game)
	{
	}

	[Fact]
	public void TheStoresPackageDetailShowsThePackageAndOnTheCnChannelBuyingAsksHowToPayAndEndsUnpaid()
	{
		MailWayInTests.Tap("IAPStoreBtn");
		MailWayInTests.Tap("DetailBtn");
		// The gold count is compared as displayed text, with its thousands separator.
		Assert.Equal("1,200", MailWayInTests.Shown<IAPBuyConfirmPopup>().m_PackagePanel.m_GoldCount.text);
		// Popups are closed before the channel switch so the buy button tapped next is the one
		// left on screen.
		UIManager.inst.CloseAllPopup();

		// The cn build's settings, as StoreChannelTests load them.
		string packaged = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "game_settings.json"));
		JObject settings = JObject.Parse(packaged);
		settings["runtime"]["severChannel"]["android"] = "cn";
		SettingReader.Instance.SetData(settings.ToString());
		string log = string.Empty;
		Application.LogCallback logged = (text, trace, type) => log += text + "\n";
		Application.logMessageReceived += logged;
		try
		{
			PaymentManager.Instance.Initialize();
			MailWayInTests.Tap("m_BuyButton");
			// Shown waits for the payment mode popup; the cn channel must offer it before
			// WechatBtn can be tapped.
			MailWayInTests.Shown<IapPaymentModePopup>();
			MailWayInTests.Tap("WechatBtn");
			Assert.True(RunningGame.RunFramesUntil(() => log.Contains("wechat payment return failed"), 20));
			Assert.False(PaymentManager.Instance.IsPaidUser);
		}
		finally
		{
			Application.logMessageReceived -= logged;
			SettingReader.Instance.SetData(packaged);
			PaymentManager.Instance.Initialize();
		}
		// Runs only when the asserts pass, closing the dialog the taps left open.
		UIManager.inst.CloseDlg();
	}
}
