public partial class GloryCallbackActivityPayload
{
    /// <summary>
    /// The player's type in the recall event (Activity.UserType): 1 is a returning player, the one
    /// the event's special packages are for.
    /// </summary>
    public static class CallbackUserType
    {
        public const long Significant = 1L;
    }
}
