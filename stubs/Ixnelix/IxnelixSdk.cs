// Stand-in for the publisher SDK's core: install with the settings the game set, the environment,
// and the reports about the player. No publisher server is reached: install succeeds with the local
// settings (answered a frame later, as on the device) and the reports go to the log.
using System.Collections.Generic;
using Ixnelix.Internal;
using Newtonsoft.Json;
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixSdk
	{
		public interface IDelegate
		{
			void OnSdkInstallSuccess(string config);
			void OnSdkInstallError(IxnelixError error);
			void OnReveiveDeepLinkURL(string urlString);
			void OnReceiveNotificationMessage(string message);
			void OnRegisterPushReady(string message);
			void OnReceiveMarketingMessage(string message);
		}

		static IxnelixSdk _instance;
		IDelegate _delegate;
		bool _installed;

		public static IxnelixSdk Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new IxnelixSdk();
				}
				return _instance;
			}
		}

		public string Environment
		{
			get { return IxnelixSettings.Environment; }
		}

		public void SetDelegate(IDelegate sdkDelegate)
		{
			_delegate = sdkDelegate;
		}

		public bool IsSdkInstalled()
		{
			return _installed;
		}

		public void Install()
		{
			Dictionary<string, string> config = new Dictionary<string, string>();
			config["game_id"] = IxnelixSettings.IxnelixGameId;
			config["environment"] = IxnelixSettings.Environment;
			string json = JsonConvert.SerializeObject(config);
			IxnelixCallbackRunner.Post(delegate
			{
				_installed = true;
				if (_delegate != null)
				{
					_delegate.OnSdkInstallSuccess(json);
				}
			});
		}

		public void LogUserInfoUpdate(string serverId, string gameUserId, string userName, string level, string vipLevel, bool isPaidUser, Dictionary<string, string> extra)
		{
			Debug.Log(string.Format("[IxnelixSdk] user info: server {0}, user {1} ({2}), level {3}, vip {4}, paid {5}", serverId, gameUserId, userName, level, vipLevel, isPaidUser));
		}

		public void LogNewUser(string gameUserId)
		{
			Debug.Log("[IxnelixSdk] new user " + gameUserId);
		}

		public void LogUserLogin(string gameUserId)
		{
			Debug.Log("[IxnelixSdk] user login " + gameUserId);
		}
	}
}
