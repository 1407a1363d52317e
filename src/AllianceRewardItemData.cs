/*
 * Holds one reward item for display: its static info, count, list index and item id.
 */
using UnityEngine;

public class AllianceRewardItemData
{
	public ItemStaticInfo itemInfo;
	/// <summary>
	/// uid only for Desert Dompetition
	/// </summary>
	public long uid = 0;
	public int count;
	public int index;
	public int itemId;
}
