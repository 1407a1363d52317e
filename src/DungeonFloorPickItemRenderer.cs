/*
 * Renders a row for one dungeon floor with a pick toggle. UpdateUI writes the localized floor
 * label into every description label. It shows only the label and frame at index 1 when the toggle
 * is checked, or at index 0 when it is not. It also chooses the plunder label by comparing the
 * floor with MaxRaidLevel. Toggle changes refresh the row first and then report the floor and
 * state through onDungeonFloorPicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonFloorPickItemRenderer : MonoBehaviour
{
	public UILabel[] dungeonFloorDescs;
	public UISprite[] dungeonFloorFrames;
	public UIToggle dungeonFloorPickToggle;
    public UILabel canPlunder;
    public UILabel cannotPlunder;

	public System.Action<int, bool> onDungeonFloorPicked;

	private int _dungeonFloor;

	public void SetData(int dungeonFloor)
	{
		_dungeonFloor = dungeonFloor;

		UpdateUI();
	}

	public void UpdateFloorPickStatus(bool floorChecked)
	{
		dungeonFloorPickToggle.value = floorChecked;

		UpdateUI();
	}

	public void OnFloorPickToggleChanged()
	{
		UpdateUI();

		if (onDungeonFloorPicked != null)
		{
			onDungeonFloorPicked(_dungeonFloor, dungeonFloorPickToggle.value);
		}
	}

	void UpdateUI()
	{
        Dictionary<string, string> para = new Dictionary<string, string>();
        // The floor number fills the placeholder keyed "0" in the localized text.
        para.Add("0", _dungeonFloor.ToString());
        string floorDesc = I2.Loc.ScriptLocalization.GetWithPara("dragon_knight_dungeon_floor_num", para);

		// Frames are indexed with the description array's length, so dungeonFloorFrames needs at
		// least as many entries.
		for (int i = 0; i < dungeonFloorDescs.Length; i++)
		{
            dungeonFloorDescs[i].text = floorDesc;
			NGUITools.SetActive(dungeonFloorDescs[i].gameObject, false);
			NGUITools.SetActive(dungeonFloorFrames[i].gameObject, false);
		}

		// Both arrays need at least two entries, since a checked toggle selects index 1.
		var index = dungeonFloorPickToggle.value ? 1 : 0;
        NGUITools.SetActive(dungeonFloorDescs[index].gameObject, true);
		NGUITools.SetActive(dungeonFloorFrames[index].gameObject, true);

        var maxFloor = DragonKnightUtils.MaxRaidLevel;
        // With a maximum of 20, floor 20 shows canPlunder and floor 21 shows cannotPlunder.
        var canPlunderThisFloor = _dungeonFloor <= maxFloor;
        canPlunder.gameObject.SetActive(canPlunderThisFloor);
        cannotPlunder.gameObject.SetActive(!canPlunderThisFloor);
	}
}
