/*
 * Share dialog modes; AUTOMATIC comes first and so is the zero default.
 */
namespace Facebook.Unity
{
    public enum ShareDialogMode
    {
        AUTOMATIC,
        NATIVE,
        WEB,
        FEED
    }
}
