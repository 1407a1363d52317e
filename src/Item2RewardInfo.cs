/// <summary>
/// Rewards that fly to the player's resources as items.
/// </summary>
public class Item2RewardInfo
{
	/// <summary>One item, named by id or by its image path, and how many.</summary>
	public class Data
	{
		public long itemid;
		public string image;
		public long count;
	}
}
