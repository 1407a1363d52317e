using System.Collections.Generic;

/// <summary>
/// A title of the dragon knight arena: held from score_min arena points on, shown with image.
/// </summary>
public class DKArenaTitleRewardInfo
{
	public long internalId;

	[Config(Name = "id")]
	public string id;

	[Config(Name = "score_min")]
	public long scoreMin;

	[Config(Name = "image")]
	public string image;

	public string ImagePath
	{
		get { return "Texture/DragonKnight/DungeonTexture/" + image; }
	}
}

public class ConfigDKArenaTitleReward : ConfigTable<DKArenaTitleRewardInfo>
{
	/// <summary>
	/// The image of the highest title the score reaches; null below the lowest title.
	/// </summary>
	public string GetTitleImage(long score)
	{
		DKArenaTitleRewardInfo best = null;
		List<DKArenaTitleRewardInfo> rows = GetRows();
		for (int i = 0; i < rows.Count; i++)
		{
			if (rows[i].scoreMin <= score && (best == null || rows[i].scoreMin > best.scoreMin))
				best = rows[i];
		}
		return best == null ? null : best.ImagePath;
	}
}
