using UnityEngine;

/// <summary>
/// The link drawn between two nodes of a talent tree. Nodes sit where the tree screens put them:
/// x = FIRST_SLOT_DELTA + SLOT_HER_STEP * tier, y = SLOT_VET_STEP * (row - 2). The line starts at
/// the start node, points at the end node and is as long as the gap; an active link shows lit.
/// </summary>
public class TalentLine : MonoBehaviour
{
	private const int FIRST_SLOT_DELTA = 400;
	private const int SLOT_HER_STEP = 230;
	private const int SLOT_VET_STEP = 180;

	public UISprite line;

	public Color activeColor = Color.white;

	public Color inactiveColor = Color.gray;

	public void SetPosition(int endTier, int endRow, int startTier, int startRow, bool active)
	{
		Vector3 start = SlotPosition(startTier, startRow);
		Vector3 end = SlotPosition(endTier, endRow);
		Vector3 gap = end - start;
		transform.localPosition = start;
		transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(gap.y, gap.x) * Mathf.Rad2Deg);
		line.width = (int)gap.magnitude;
		line.color = active ? activeColor : inactiveColor;
	}

	private static Vector3 SlotPosition(int tier, int row)
	{
		return new Vector3(FIRST_SLOT_DELTA + SLOT_HER_STEP * tier, SLOT_VET_STEP * (row - 2), 0f);
	}
}
