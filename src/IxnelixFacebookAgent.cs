/*
 * Delegate for the Ixnelix Facebook wrapper that acts only on a successful user-data fetch: it
 * keeps the returned user in UserData and then raises OnFetchUserDataSuccess. Every other
 * callback, covering permissions, friend lists, game requests and shares, has an empty body, so
 * those results and errors are discarded.
 */
using System;
using System.Collections.Generic;
using Ixnelix;

public class IxnelixFacebookAgent : IxnelixFacebook.IDelegate
{
    public event Action OnFetchUserDataSuccess;

    public IxnelixSocialUser UserData { get; private set; }

    public void OnAskFriendsPermission(bool result) { }

    public void OnAskPublishPermission(bool result) { }

    public void OnGetUserDataSuccess(IxnelixSocialUser user)
    {
        // Assigned before the event fires, so subscribers can already read UserData.
        UserData = user;
        if (OnFetchUserDataSuccess != null)
            OnFetchUserDataSuccess();
    }

    public void OnGetUserDataError(IxnelixError error) { }

    public void OnGetGameFriendsSuccess(List<IxnelixFBFriend> friends) { }

    public void OnGetGameFriendsError(IxnelixError error) { }

    public void OnGetGameInvitableFriendsSuccess(List<IxnelixFBFriend> friends) { }

    public void OnGetGameInvitableFriendsError(IxnelixError error) { }

    public void OnSendGameRequestSuccess(string result) { }

    public void OnSendGameRequestError(IxnelixError error) { }

    public void OnShareSuccess(string result) { }

    public void OnShareError(IxnelixError error) { }

    public void OnOpenGraphStoryShareSuccess(string result) { }

    public void OnOpenGraphStoryShareError(IxnelixError error) { }
}
