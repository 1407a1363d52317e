using UI;

/// <summary>
/// The VIP screen. nextVipLevel is the VIP level it is opened at, the one that gives what the
/// player asked for.
/// </summary>
public class VIPBacePopup : Dialog
{
	public class Parameter : DialogParameter
	{
		public int nextVipLevel;
	}
}
