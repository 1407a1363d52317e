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

	public void SetUnopendChestCount(int count)
	{
		_unopendChestCount = count;
	}
}
