/// <summary>
/// State of a mail's attachment as the server reports it in attachment_status.
/// </summary>
public enum AttachmentStatus
{
	None = 0,
	NotReceived = 1,
	Received = 2,
}
