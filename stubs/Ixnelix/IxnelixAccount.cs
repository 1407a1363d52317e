// Stand-in for the publisher SDK's account API. Sign-in gives the guest (express) account of this
// device, whose id is made once and kept in PlayerPrefs (also for a U8 channel user); the sign-in
// services (email, social) and the account server are not here, so those calls answer with an
// error. Answers come a frame later, as on the device.
using System;
using Ixnelix.Internal;
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixAccount
	{
		public interface IDelegate
		{
			void OnLoginSuccess(string ixnelixId, string sessionKey, IxnelixAccountType accountType, string sns, string snsName, string email);
			void OnLoginError(IxnelixError error);
			void OnLogout();
			void OnSwitchAccountError(IxnelixError error);
			void OnBindAccountError(IxnelixError error);
			void OnUnbindAccountError(IxnelixError error);
		}

		const string GUEST_ID_KEY = "ixnelix_guest_id";

		static IxnelixAccount _instance;
		IDelegate _delegate;

		public static IxnelixAccount Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new IxnelixAccount();
				}
				return _instance;
			}
		}

		public void SetDelegate(IDelegate accountDelegate)
		{
			_delegate = accountDelegate;
		}

		public void OpenSession()
		{
			LoginGuest();
		}

		public void Login(IxnelixAccountType type)
		{
			if (type == IxnelixAccountType.FPAccountTypeExpress)
			{
				LoginGuest();
				return;
			}
			IxnelixError error = Unavailable(type + " sign-in");
			Post(delegate { _delegate.OnLoginError(error); });
		}

		public void SwitchAccount(IxnelixAccountType type)
		{
			if (type == IxnelixAccountType.FPAccountTypeExpress)
			{
				LoginGuest();
				return;
			}
			IxnelixError error = Unavailable(type + " sign-in");
			Post(delegate { _delegate.OnSwitchAccountError(error); });
		}

		public void LoginWithEmail(string email, string password)
		{
			IxnelixError error = Unavailable("email sign-in");
			Post(delegate { _delegate.OnLoginError(error); });
		}

		/// <summary>
		/// The U8 channel's user, signed in by the channel SDK, gets this device's guest account.
		/// </summary>
		public void LoginWithU8(string appId, string uid, string token)
		{
			LoginGuest();
		}

		/// <summary>
		/// Replaces this device's guest account with a new one and signs in with it.
		/// </summary>
		public void CreateNewExpressAccount()
		{
			PlayerPrefs.SetString(GUEST_ID_KEY, NewGuestId());
			PlayerPrefs.Save();
			LoginGuest();
		}

		public void Logout()
		{
			Post(delegate { _delegate.OnLogout(); });
		}

		public void BindAccount(IxnelixAccountType type)
		{
			IxnelixError error = Unavailable(type + " binding");
			Post(delegate { _delegate.OnBindAccountError(error); });
		}

		public void UnbindAccount(IxnelixAccountType type, string accountId)
		{
			IxnelixError error = Unavailable(type + " unbinding");
			Post(delegate { _delegate.OnUnbindAccountError(error); });
		}

		public void ResetPassword(string email)
		{
			Debug.LogWarning("[IxnelixAccount] no account server here: password of " + email + " not reset");
		}

		public void ShowUserCenter()
		{
			Debug.Log("[IxnelixAccount] the user center is not available here");
		}

		void LoginGuest()
		{
			string guestId = PlayerPrefs.GetString(GUEST_ID_KEY, string.Empty);
			if (string.IsNullOrEmpty(guestId))
			{
				guestId = NewGuestId();
				PlayerPrefs.SetString(GUEST_ID_KEY, guestId);
				PlayerPrefs.Save();
			}
			string sessionKey = Guid.NewGuid().ToString("N");
			Post(delegate
			{
				_delegate.OnLoginSuccess(guestId, sessionKey, IxnelixAccountType.FPAccountTypeExpress, string.Empty, string.Empty, string.Empty);
			});
		}

		/// <summary>
		/// A ten-digit number, as the server reads the id as a number.
		/// </summary>
		static string NewGuestId()
		{
			ulong value = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 0) % 9000000000UL + 1000000000UL;
			return value.ToString();
		}

		static IxnelixError Unavailable(string service)
		{
			return new IxnelixError(IxnelixError.NETWORK_ERROR, service + " is not available: no account server is reachable");
		}

		void Post(Action answer)
		{
			IxnelixCallbackRunner.Post(delegate
			{
				if (_delegate != null)
				{
					answer();
				}
			});
		}
	}
}
