// Stand-in for the publisher SDK's account agent: it keeps the signed-in account the SDK reports and
// turns the SDK's answers into the events the game listens to.
using System;
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixAccountAgent : IxnelixAccount.IDelegate
	{
		/// <summary>
		/// Called with true after every successful sign-in; the game sets it before opening a session.
		/// </summary>
		public Action<bool> OnInitCompleteCallBack;

		public event Action OnLogoutDelegate;
		public event Action<string> OnLoginAccountFail;
		public event Action OnSwitchAccountSuccess;
		public event Action<bool> OnBindAccountCallBack;
		public event Action<string> OnBindAccountFail;
		public event Action<string> OnUnbindAccountFail;
		public event Action OnUnbindAccountSuccessDelegate;

		/// <summary>
		/// The last account signed in, kept over a logout so that signing in with another one is
		/// seen as a switch.
		/// </summary>
		string _lastIxnelixID = string.Empty;

		public IxnelixAccountAgent()
		{
			IxnelixID = string.Empty;
			SessionKey = string.Empty;
			SNS = string.Empty;
			SNSName = string.Empty;
			Email = string.Empty;
		}

		public string IxnelixID { get; private set; }
		public string SessionKey { get; private set; }
		public bool IsLoggedIn { get; private set; }
		public IxnelixAccountType AccountType { get; private set; }
		public string SNS { get; private set; }
		public string SNSName { get; private set; }
		public string Email { get; private set; }

		public void OnLoginSuccess(string ixnelixId, string sessionKey, IxnelixAccountType accountType, string sns, string snsName, string email)
		{
			bool switched = !string.IsNullOrEmpty(_lastIxnelixID) && _lastIxnelixID != ixnelixId;
			_lastIxnelixID = ixnelixId;
			IxnelixID = ixnelixId;
			SessionKey = sessionKey;
			AccountType = accountType;
			SNS = sns;
			SNSName = snsName;
			Email = email;
			IsLoggedIn = true;

			if (switched && OnSwitchAccountSuccess != null)
			{
				OnSwitchAccountSuccess();
			}
			if (OnInitCompleteCallBack != null)
			{
				OnInitCompleteCallBack(true);
			}
		}

		public void OnLoginError(IxnelixError error)
		{
			if (OnLoginAccountFail != null)
			{
				OnLoginAccountFail(error.GetErrorMessage());
			}
		}

		public void OnLogout()
		{
			IsLoggedIn = false;
			IxnelixID = string.Empty;
			SessionKey = string.Empty;
			AccountType = IxnelixAccountType.FPAccountTypeUnknown;
			SNS = string.Empty;
			SNSName = string.Empty;
			Email = string.Empty;
			if (OnLogoutDelegate != null)
			{
				OnLogoutDelegate();
			}
		}

		public void OnSwitchAccountError(IxnelixError error)
		{
			Debug.LogWarning("[IxnelixAccount] switch failed: " + error.GetErrorMessage());
		}

		public void OnBindAccountError(IxnelixError error)
		{
			if (OnBindAccountFail != null)
			{
				OnBindAccountFail(error.GetErrorMessage());
			}
			if (OnBindAccountCallBack != null)
			{
				OnBindAccountCallBack(false);
			}
		}

		public void OnUnbindAccountError(IxnelixError error)
		{
			if (OnUnbindAccountFail != null)
			{
				OnUnbindAccountFail(error.GetErrorMessage());
			}
		}
	}
}
