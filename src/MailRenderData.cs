/// <summary>
/// What one row of the mail list shows: the mail, its position in the list and whether it is
/// ticked for a batch action.
/// </summary>
public class MailRenderData
{
	public AbstractMailEntry mail;
	public int realIndex;
	public bool isSelected;
}
