using UnityEngine;

/// <summary>
/// A reward slot showing an item: its image, its name and how many. Its Data is also what the
/// rewards animator flies over the UI.
/// </summary>
public class ItemRewardInfo : MonoBehaviour
{
	public class Data
	{
		public string name;
		public string icon;
		public long count;
		public int quality;
		public long itemId;
	}

	public UITexture icon;
	public UILabel nameLabel;
	public UILabel countLabel;

	public void SeedData(Data data)
	{
		if (icon != null && !string.IsNullOrEmpty(data.icon))
		{
			BuilderFactory.Instance.HandyBuild(icon, data.icon, null);
		}
		if (nameLabel != null)
		{
			nameLabel.text = data.name;
		}
		if (countLabel != null)
		{
			countLabel.text = "x" + data.count;
		}
		gameObject.SetActive(true);
	}
}
