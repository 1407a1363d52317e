/*
 * Three action kinds, SEND, ASKFOR and TURN, implicitly numbered from zero.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
