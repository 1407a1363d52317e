// Stand-in for the Java facades of the channel SDKs (U8, Hero, SQWan) that the app reaches through
// the engine's AndroidJavaObject bridge, in the package of the app's bundle id. Each signs the player
// in as a guest of the channel and takes payments that end unpaid (the user left the payment) unless
// a test set com.game.client.StoreAccount.Pays; answers go by UnitySendMessage to the GameObject the
// SDK was given (Hero's to its fixed "HeroWrapper"), a frame later.
using System;
using System.Collections.Generic;
using com.unity3d.player;
using UnityEngine;

namespace com.game.client
{
	/// <summary>A guest account of a channel: an id kept for the device, and a new token each sign-in.</summary>
	static class ChannelGuest
	{
		public static string Id(string channel)
		{
			string key = channel + "_guest_id";
			if (!PlayerPrefs.HasKey(key))
				PlayerPrefs.SetString(key, Guid.NewGuid().ToString("N").Substring(0, 12));
			return PlayerPrefs.GetString(key);
		}

		public static string Token()
		{
			return Guid.NewGuid().ToString("N");
		}
	}

	public class U8Facade
	{
		/// <summary>The SDK's packaged configuration: the app's U8 id and the channel it was packaged for.</summary>
		public int appId = 1;
		public int channel = 0;
		bool _login;

		public int getAppId()
		{
			return appId;
		}

		public int getCurrChannel()
		{
			return channel;
		}

		public void login(string gameObject)
		{
			_login = true;
			UnityPlayer.UnitySendMessage(gameObject, "OnLoginResult", StoreAccount.Answer(new Dictionary<string, object> { { "userID", ChannelGuest.Id("u8") }, { "token", ChannelGuest.Token() } }));
		}

		public bool logout()
		{
			bool was = _login;
			_login = false;
			return was;
		}

		public void pay(string payParams, string gameObject, string method)
		{
			Debug.Log("U8Facade: pay " + payParams);
			UnityPlayer.UnitySendMessage(gameObject, method, StoreAccount.Answer(new Dictionary<string, object> { { "status", StoreAccount.Pays ? "1" : "0" } }));
		}
	}

	public class LYHeroFacade
	{
		const string Target = "HeroWrapper";
		bool _login;

		public void init()
		{
			UnityPlayer.UnitySendMessage(Target, "OnInitSuccess", string.Empty);
		}

		public void login()
		{
			_login = true;
			UnityPlayer.UnitySendMessage(Target, "OnLoginSuccess", StoreAccount.Answer(new Dictionary<string, object> { { "hero_uid", ChannelGuest.Id("hero") }, { "hero_name", "guest" }, { "token", ChannelGuest.Token() } }));
		}

		public void logout()
		{
			if (_login)
				UnityPlayer.UnitySendMessage(Target, "OnLogoutSuccess", string.Empty);
			_login = false;
		}

		public void pay(string orderInfo, string roleInfo)
		{
			Debug.Log("LYHeroFacade: pay " + orderInfo);
			if (StoreAccount.Pays)
				UnityPlayer.UnitySendMessage(Target, "OnPaySuccess", orderInfo);
			else
				UnityPlayer.UnitySendMessage(Target, "OnPayFailed", string.Empty);
		}

		public void enterGame(string roleInfo)
		{
			Debug.Log("LYHeroFacade: enter game " + roleInfo);
		}

		public void createNewRole(string roleInfo)
		{
			Debug.Log("LYHeroFacade: new role " + roleInfo);
		}

		public void roleLevelUp(string roleInfo)
		{
			Debug.Log("LYHeroFacade: role level " + roleInfo);
		}

		public void exit()
		{
			UnityPlayer.UnitySendMessage(Target, "OnExitSuccess", string.Empty);
		}

		public bool isChannelHasExitDialog()
		{
			return false;
		}

		public string getChannelName()
		{
			return "hero";
		}

		public int getChannelId()
		{
			return 0;
		}
	}

	public class SQWanFacade
	{
		static string _gameObject;

		public static void registerContext(UnityPlayerActivity activity, string gameObject)
		{
			_gameObject = gameObject;
		}

		public static void init37sdk(UnityPlayerActivity activity, string gameObject)
		{
			_gameObject = gameObject;
			UnityPlayer.UnitySendMessage(_gameObject, "OnInitSuccess", string.Empty);
		}

		public static void setSwitchAccountListener()
		{
		}

		public static void setBackToGameLoginListener()
		{
		}

		public static void login()
		{
			UnityPlayer.UnitySendMessage(_gameObject, "OnLoginSuccess", StoreAccount.Answer(new Dictionary<string, string> { { "token", ChannelGuest.Token() } }));
		}

		public static void changeAccount()
		{
			UnityPlayer.UnitySendMessage(_gameObject, "OnChangeAccountSuccess", StoreAccount.Answer(new Dictionary<string, string> { { "token", ChannelGuest.Token() } }));
		}

		public static void pay(string orderId, string productName, string currencyName, string serverId, string serverName, string extra, string roleId, string roleName, int roleLevel, int money, int ratio)
		{
			Debug.Log("SQWanFacade: pay order " + orderId + ", " + money + " for " + productName);
			string answer = StoreAccount.Answer(new Dictionary<string, string> { { "order_id", orderId } });
			UnityPlayer.UnitySendMessage(_gameObject, StoreAccount.Pays ? "OnPaymentSuccess" : "OnPaymentFailure", answer);
		}

		public static void createRoleInfo(string serverId, string serverName, string roleId, string roleName, string roleLevel, string gold, string allianceName, string vipLevel, string roleCTime, string roleLevelMTime)
		{
			Debug.Log("SQWanFacade: role created " + roleId);
		}

		public static void submitRoleInfo(string serverId, string serverName, string roleId, string roleName, string roleLevel, string gold, string allianceName, string vipLevel, string roleCTime, string roleLevelMTime)
		{
			Debug.Log("SQWanFacade: role " + roleId + " level " + roleLevel);
		}

		public static void upgradeRoleInfo(string serverId, string serverName, string roleId, string roleName, string roleLevel, string gold, string allianceName, string vipLevel, string roleCTime, string roleLevelMTime)
		{
			Debug.Log("SQWanFacade: role " + roleId + " up to level " + roleLevel);
		}

		public static void showExitDialog()
		{
			UnityPlayer.UnitySendMessage(_gameObject, "OnExitClicked", string.Empty);
		}

		public static void submitStatisticInfo(string key, string value)
		{
			Debug.Log("SQWanFacade: " + key + " = " + value);
		}

		/// <summary>The game's ids at the channel, as the SDK holds them for the guest.</summary>
		public static void getAppConfig()
		{
			UnityPlayer.UnitySendMessage(_gameObject, "OnGetAppConfig", StoreAccount.Answer(new Dictionary<string, string> { { "gid", "1" }, { "pid", "1" }, { "refer", "guest" } }));
		}

		public static void showSQPersonalDialog()
		{
			Debug.Log("SQWanFacade: personal dialog");
		}
	}
}
