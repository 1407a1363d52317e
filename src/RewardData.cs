using System.Collections.Generic;

/// <summary>
/// A mail attachment's rewards as read back from its JSON: item ID (as text) to amount.
/// </summary>
public class RewardData
{
	public Dictionary<string, int> item;
}
