using UnityEngine;

/// <summary>
/// One boost row of a war report: the boost's name and its value as text.
/// </summary>
public class BoostInfo : MonoBehaviour
{
	public class Data
	{
		public string name;
		public string value;
	}

	public UILabel boostName;
	public UILabel boostValue;

	public void SeedData(Data d)
	{
		boostName.text = d.name;
		boostValue.text = d.value;
	}
}
