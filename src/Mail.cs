/// <summary>
/// A mail's attachment states, the values of AbstractMailEntry.attachment_status (see also
/// AttachmentStatus).
/// </summary>
public static class Mail
{
	public enum AttachmentStatus
	{
		None = 0,
		NotPicked = 1,
		HaveBeenPicked = 2,
	}
}
