/// <summary>
/// A mail's attachment states as the mail scripts name them, the values of
/// AbstractMailEntry.attachment_status (0 none, 1 not received; see also AttachmentStatus).
/// </summary>
public static class MailScriptData
{
	public enum AttachmentStatus
	{
		Received = 2,
	}
}
