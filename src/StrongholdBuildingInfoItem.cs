using UnityEngine;

/// <summary>
/// A row of the stronghold info: a building's name and its level.
/// </summary>
public class StrongholdBuildingInfoItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel levelLabel;

	public void SetDetails(string name, int level)
	{
		nameLabel.text = name;
		levelLabel.text = level.ToString();
	}
}
