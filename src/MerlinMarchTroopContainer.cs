/*
 * Fills one troop-type row of the march detail: the type's icon and localized title, then one icon
 * per unit showing its portrait, localized name, count and tier as a Roman numeral. Units are put
 * in order before the icons are built, and Clear disposes the icon group when the row is dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class MerlinMarchTroopContainer : MonoBehaviour
{
	private const string TEXTURE_PATH_PRE = "Texture/Unit/portrait_unit_";

	public UISprite typeIcon;
	public UILabel title;

	public Action<DB.MarchData.MarchType> onMarchRecalled;

	private long marchId;

	private bool showMarchOwnerInfo;

	public IconGroup group;

	private TroopType troopType = TroopType.invalid;

	public bool useTileData = true;

	public void SetData(TroopType type, List<Unit> unitList)
	{
		this.troopType = type;
		typeIcon.spriteName = GetTroopTypeIconName();
		title.text = GetTroopTypeName();

		// CompareHandler sorts by ascending tier and, within a tier, by descending Priority;
		// Reverse flips both, giving descending tier with ascending Priority. For example, (tier
		// 1, P5), (tier 2, P1), (tier 2, P3) sorts to t1P5, t2P3, t2P1 and ends as t2P1, t2P3,
		// t1P5. The sort works in place on the caller's list.
		unitList.Sort(CompareHandler);
		unitList.Reverse();
		
		List<IconData> list = new List<IconData>();
		
		int k = unitList.Count;
		for (int i = 0; i < k; i++)
		{
			Unit unit = unitList[i];

			IconData iconData = new IconData();
			iconData.image = string.Format("{0}{1}", TEXTURE_PATH_PRE, unit.Definition.Image);
			// The three content slots are read by position: name, count, tier.
			iconData.contents = new string[3];

			// The localization key is the unit definition's ID followed by _name.
			iconData.contents[0] = ScriptLocalization.Get(string.Format("{0}{1}", unit.Definition.ID, "_name"), true);
			iconData.contents[1] = unit.Count.ToString();
			iconData.contents[2] = Utils.GetRomaNumeralsBelowTen(unit.Definition.Troop_Tier);

			list.Add(iconData);
		}
		group.CreateIcon(list);
	}

	public void Clear()
	{
		group.Dispose();
	}

	public void SetData(TroopType type, long marchId, bool showMarchOwnerInfo = false, bool showAllTroopType = false)
	{

	}

	private int CompareHandler(Unit a, Unit b)
	{
		if (a.Definition.Troop_Tier == b.Definition.Troop_Tier)
		{
			return b.Definition.Priority.CompareTo(a.Definition.Priority);
		}

		if (b.Definition.Troop_Tier < a.Definition.Troop_Tier)
			return 1;

		return -1;
	}

	/// <summary>
	/// Maps the four troop types to sprite names; any other type leaves the name empty.
	/// </summary>
	private string GetTroopTypeIconName()
	{
		string name = string.Empty;

		switch (troopType)
		{
			case TroopType.class_infantry:
			name = "icon_parade_ground_infantry_01";
			break;

			case TroopType.class_ranged:
			name = "icon_parade_ground_ranged_01";
			break;

			case TroopType.class_cavalry:
			name = "icon_parade_ground_cavalry_01";
			break;

			case TroopType.class_artyfar:
			name = "icon_parade_ground_seige_01";
			break;
		}

		return name;
	}

	/// <summary>
	/// Picks the localization key for the type's title, with the same four cases as the icon name.
	/// </summary>
	private string GetTroopTypeName()
	{
		string title = string.Empty;

		switch (troopType)
		{
			case TroopType.class_infantry:
			title = "march_info_infantry_title";
			break;
			
			case TroopType.class_ranged:
			title = "march_info_ranged_title";
			break;
			
			case TroopType.class_cavalry:
			title = "march_info_cavalry_title";
			break;
			
			case TroopType.class_artyfar:
			title = "march_info_siege_title";
			break;
		}
		return ScriptLocalization.Get(title, true);
	}

}
