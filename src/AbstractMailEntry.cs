using System.Collections;
using DB;

/// <summary>
/// One mail as the server sends it: its id, category, type, read/favourite state, time, title and
/// body tables and attachment state. ApplyData reads the server's table; data keeps it whole.
/// </summary>
public class AbstractMailEntry
{
	public long mailID;
	public MailCategory category;
	public MailType type;
	public bool isRead;
	public bool isFavorite;
	public bool isShared;
	public long time;
	public string subject;
	public int attachment_status;
	public int attachment_expiration_time;
	public Hashtable HtTitle;
	public Hashtable HtBody;
	public Hashtable data = new Hashtable();

	/// <summary>Seconds until the attachment can no longer be claimed (0 or less once expired).</summary>
	public int AttachmentExpirationLeftTime
	{
		get { return attachment_expiration_time - NetServerTime.inst.ServerTimestamp; }
	}

	public virtual void ApplyData(Hashtable source)
	{
		if (source == null)
			return;
		data = source;
		DatabaseTools.UpdateData(source, "mail_id", ref mailID);
		int value = 0;
		if (DatabaseTools.UpdateData(source, "category", ref value))
			category = (MailCategory)value;
		value = 0;
		if (DatabaseTools.UpdateData(source, "type", ref value))
			type = (MailType)value;
		value = 0;
		if (DatabaseTools.UpdateData(source, "status", ref value))
			isRead = value == (int)MailStatus.STATUS_OPEN;
		value = 0;
		if (DatabaseTools.UpdateData(source, "favorite", ref value))
			isFavorite = value != 0;
		DatabaseTools.UpdateData(source, "ctime", ref time);
		DatabaseTools.UpdateData(source, "subject", ref subject);
		DatabaseTools.UpdateData(source, "attachment_status", ref attachment_status);
		DatabaseTools.UpdateData(source, "attachment_expiration_time", ref attachment_expiration_time);
		HtTitle = source["title"] as Hashtable;
		HtBody = source["body"] as Hashtable;
	}

	/// <summary>An attachment is there and not claimed yet.</summary>
	public bool CanReceiveAttachment()
	{
		return attachment_status == (int)AttachmentStatus.NotReceived;
	}

	/// <summary>
	/// The body text: the localized text of the body's key filled with its params, or the plain
	/// text the sender wrote.
	/// </summary>
	public virtual string GetBodyString()
	{
		if (HtBody != null && HtBody["key"] != null)
			return Utils.XLAT(HtBody["key"].ToString(), BodyParams());
		object text = data["body"] as string ?? data["text"];
		return text == null ? string.Empty : text.ToString();
	}

	/// <summary>The body's params table as name/value pairs for XLAT.</summary>
	private object[] BodyParams()
	{
		Hashtable para = HtBody["params"] as Hashtable;
		if (para == null)
			return new object[0];
		object[] ret = new object[para.Count * 2];
		int i = 0;
		foreach (DictionaryEntry entry in para)
		{
			ret[i++] = entry.Key;
			ret[i++] = entry.Value;
		}
		return ret;
	}
}
