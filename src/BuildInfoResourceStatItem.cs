/*
 * Fills one stat row. The name string goes to the production label, and the production number and
 * level are formatted with thousands separators into the capacity and level labels.
 */
using UnityEngine;

public class BuildInfoResourceStatItem : MonoBehaviour
{
	public UILabel mLevel;

	public UILabel mProduction;

	public UILabel mCapacity;

	public void SetDetails(string name, int production, long level)
	{
		mProduction.text = name;
		mCapacity.text = Utils.FormatThousands(production.ToString());
		mLevel.text = Utils.FormatThousands(level.ToString());
	}
}
