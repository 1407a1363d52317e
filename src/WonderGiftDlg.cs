using UI;

/// <summary>
/// The king's royal gifts; receiverId is the player the gift goes to, 0 to choose one.
/// </summary>
public class WonderGiftDlg : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public long receiverId;
	}
}
