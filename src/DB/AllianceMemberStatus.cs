/*
 * Integer codes for an alliance member's standing; banned is the only negative value.
 */
namespace DB
{
	public static class AllianceMemberStatus
	{
        public const int STATUS_BANNED = -1;
        public const int STATUS_NORMAL = 0;
        public const int STATUS_ASKING = 1;
        public const int STATUS_INVITE = 2;
        public const int STATUS_SILENCE = 3;
	}
}
