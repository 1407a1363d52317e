using UnityEngine;

/// <summary>
/// A dragon skill that a new dragon level unlocks: its icon and its name.
/// </summary>
public class UnlockSkillInfo : MonoBehaviour
{
	public class Data
	{
		public string name;
		public string icon;
	}

	public UITexture icon;
	public UILabel nameLabel;

	public void SeedData(Data data)
	{
		BuilderFactory.Instance.HandyBuild(icon, data.icon, null);
		nameLabel.text = data.name;
		gameObject.SetActive(true);
	}
}
