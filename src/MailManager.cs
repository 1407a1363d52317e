/// <summary>
/// A mail's attachment states as the mail screens name them, the values of
/// AbstractMailEntry.attachment_status (see also AttachmentStatus).
/// </summary>
public static class MailManager
{
	public enum MailAttachmentState
	{
		MAIL_ATTACHMENT_STATE_NONE = 0,
		MAIL_ATTACHMENT_STATE_NOT_RETRIEVED = 1,
		MAIL_ATTACHMENT_STATE_RETRIEVED = 2,
	}
}
