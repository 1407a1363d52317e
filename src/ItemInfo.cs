using UnityEngine;

/// <summary>
/// A report entry showing one text, such as a reward or the light and dark power gained.
/// </summary>
public class ItemInfo : MonoBehaviour
{
	public class Data
	{
		public string name;
	}

	public UILabel itemName;

	public void SeedData(Data d)
	{
		itemName.text = d.name;
	}
}
