// Stand-in for the publisher SDK's Facebook module. There is no Facebook session on this machine:
// user data is answered with an error (a frame later, as on the device) and app events go to the log.
using System.Collections.Generic;
using Ixnelix.Internal;
using UnityEngine;

namespace Ixnelix
{
	public class IxnelixFacebook
	{
		public interface IDelegate
		{
			void OnAskFriendsPermission(bool result);
			void OnAskPublishPermission(bool result);
			void OnGetUserDataSuccess(IxnelixSocialUser user);
			void OnGetUserDataError(IxnelixError error);
			void OnGetGameFriendsSuccess(List<IxnelixFBFriend> friends);
			void OnGetGameFriendsError(IxnelixError error);
			void OnGetGameInvitableFriendsSuccess(List<IxnelixFBFriend> friends);
			void OnGetGameInvitableFriendsError(IxnelixError error);
			void OnSendGameRequestSuccess(string result);
			void OnSendGameRequestError(IxnelixError error);
			void OnShareSuccess(string result);
			void OnShareError(IxnelixError error);
			void OnOpenGraphStoryShareSuccess(string result);
			void OnOpenGraphStoryShareError(IxnelixError error);
		}

		static IxnelixFacebook _instance;
		IDelegate _delegate;

		public static IxnelixFacebook Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new IxnelixFacebook();
				}
				return _instance;
			}
		}

		public void SetDelegate(IDelegate facebookDelegate)
		{
			_delegate = facebookDelegate;
		}

		public void GetUserData()
		{
			IxnelixError error = new IxnelixError(IxnelixError.NETWORK_ERROR, "no Facebook session: Facebook is not reachable");
			IxnelixCallbackRunner.Post(delegate
			{
				if (_delegate != null)
				{
					_delegate.OnGetUserDataError(error);
				}
			});
		}

		public void LogEvent(string eventName)
		{
			Debug.Log("[IxnelixFacebook] app event " + eventName);
		}
	}
}
