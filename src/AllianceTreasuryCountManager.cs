/// <summary>
/// How many alliance treasury chests the player has not opened yet.
/// </summary>
public class AllianceTreasuryCountManager
{
	private static AllianceTreasuryCountManager _instance;

	public static AllianceTreasuryCountManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AllianceTreasuryCountManager();
			}
			return _instance;
		}
	}

	private int _unopendChestCount;

	public int UnopendChestCount
	{
		get { return _unopendChestCount; }
	}

	public int UnOpenedChestCount
	{
		get { return _unopendChestCount; }
	}

	/// <summary>
	/// Raised with the new count whenever the count of unopened chests is set.
	/// </summary>
	public event System.Action<int> OnTreasuryCountChanged;

	public void SetUnopendChestCount(int count)
	{
		_unopendChestCount = count;
		if (OnTreasuryCountChanged != null)
			OnTreasuryCountChanged(count);
	}
}
