/*
 * Drives one purchase of "gold_499" under a chosen Android server or IAP channel, and expects it
 * to end unpaid with the channel's failure text in the log. BuyWithChannel is the shared path. It
 * rewrites the packaged game_settings.json in memory and starts PaymentManager again. It hooks the
 * log, buys, and runs frames until the purchase callback fires or the time runs out. In finally,
 * it always puts back the packaged settings and payment manager for the other tests of the
 * "Running game" collection. Each test names the channel, the expected failure text and a time
 * limit; the two timeout cases allow PurchaseLockTime plus 10 seconds.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each store channel's purchase, as another build's settings choose it: the settings are loaded
/// with the channel set and the payment manager started again, then restored to the packaged ones.
/// </summary>
[Collection("Running game")]
public class StoreChannelTests
{
	public StoreChannelTests(RunningGame game)
	{
	}

	/// <summary>Whether the purchase ended unpaid in time with the store's failure logged by its wrapper.</summary>
	static bool BuyWithChannel(string serverChannel, string iapChannel, string failure, double seconds, Action whileBuying = null)
	{
		string packaged = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "game_settings.json"));
		JObject settings = JObject.Parse(packaged);
		// Only the android entries change, and each test leaves the other channel key as an empty
		// string, so exactly one channel is chosen.
		settings["runtime"]["severChannel"]["android"] = serverChannel;
		settings["runtime"]["iapChannel"]["android"] = iapChannel;
		SettingReader.Instance.SetData(settings.ToString());
		string log = string.Empty;
		// Every message text is collected, one per line. The handler is attached before Initialize
		// so messages logged while starting the channel count too.
		Application.LogCallback logged = (text, trace, type) => log += text + "\n";
		Application.logMessageReceived += logged;
		try
		{
			PaymentManager.Instance.Initialize();
			bool finished = false;
			IAPStorePackagePayload.Instance.BuyProduct("gold_499", "1", "1", () => finished = true);
			// The && short-circuits: if the callback never fires within the seconds, IsPaidUser
			// and the log are not checked and the result is false.
			return RunningGame.RunFramesUntil(() =>
			{
				// The optional action runs on every polled frame, so it can act on UI that appears
				// only partway through the purchase.
				if (whileBuying != null)
					whileBuying();
				return finished;
			}, seconds) && !PaymentManager.Instance.IsPaidUser && log.Contains(failure);
		}
		finally
		{
			// The handler is removed first, then the packaged text is loaded back, and Initialize
			// runs again so the payment manager drops the test channel.
			Application.logMessageReceived -= logged;
			SettingReader.Instance.SetData(packaged);
			PaymentManager.Instance.Initialize();
		}
	}

	[Fact]
	public void ACnPurchaseByWechatChosenInThePaymentModePopupEndsUnpaid()
	{
		Assert.True(BuyWithChannel("cn", "", "wechat payment return failed", 20, () =>
		{
			// The popup is looked up on every frame and is null until the cn purchase opens it;
			// each frame it exists, its WeChat button is pressed.
			IapPaymentModePopup popup = UnityEngine.Object.FindObjectOfType<IapPaymentModePopup>();
			if (popup != null)
				popup.OnButtonWechatClicked();
		}));
	}

	[Fact]
	public void ASamsungPurchaseEndsWithTheStoresFailure()
	{
		Assert.True(BuyWithChannel("", "samsung", "samsung payment return failed", 10));
	}

	[Fact]
	public void AnAmazonPurchaseEndsWithTheStoresFailure()
	{
		Assert.True(BuyWithChannel("", "amazon", "AmazonLog:OnPurchaseResponse", 10));
	}

	[Fact]
	public void AU8PurchaseEndsWithTheSdksFailure()
	{
		Assert.True(BuyWithChannel("u8", "", "u8 payment return failed", 10));
	}

	[Fact]
	public void AHeroPurchaseGetsAnOrderAndEndsWithTheSdksFailure()
	{
		// The Hero wrapper is initialised before the purchase is made.
		HeroWrapper.Instance.Init();
		Assert.True(BuyWithChannel("hero", "", "HeroSDK: pay failed", 10));
	}

	[Fact]
	public void AOneStorePurchaseTheStoreHasNoProductForEndsAtTheTimeout()
	{
		// PurchaseLockTime plus 10 seconds leaves the purchase lock time to expire with room to
		// spare.
		Assert.True(BuyWithChannel("", "onestore", "[UNITY] PaymentError", PaymentManager.Instance.PurchaseLockTime + 10));
	}

	[Fact]
	public void ASQWanPurchaseEndsAtTheTimeoutAfterTheSdksFailure()
	{
		Assert.True(BuyWithChannel("sqwan", "", "37WanSDK: Pay failure", PaymentManager.Instance.PurchaseLockTime + 10));
	}
}
