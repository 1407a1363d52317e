/// <summary>
/// Rewards that fly to the player's score.
/// </summary>
public class RewardScoreInfo
{
	/// <summary>Points shown in the frame image at framePath.</summary>
	public class Data
	{
		public string framePath;
		public long score;
	}
}
