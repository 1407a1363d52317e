/*
 * Extends IFacebookCallbackHandler with three completion callbacks, each taking a single string
 * message.
 */
namespace Facebook.Unity.Mobile
{
    using Facebook.MiniJSON;

    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);

        void OnRefreshCurrentAccessTokenComplete(string message);
    }
}
