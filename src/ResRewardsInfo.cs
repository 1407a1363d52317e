/// <summary>
/// Rewards that fly to the player's resources.
/// </summary>
public class ResRewardsInfo
{
	/// <summary>The resources, named as the server names them but capitalised.</summary>
	public enum ResType
	{
		Food,
		Wood,
		Ore,
		Silver,
		Steel,
		Coin
	}

	public class Data
	{
		public ResType rt;
		public long count;
	}
}
