/*
 * Renders one skill stage. It shows a localized title with the stage number and its max level,
 * mastered and locked markers, and a grid of pooled skill tiles. Stage data is read from the first
 * skill in the list, so all skills in one list are treated as sharing a stage. The owning dialog
 * calls ClearData to return the tiles to the pool before it pools this renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonKnightSkillStageRenderer : MonoBehaviour
{
	public GameObject masteredNode;

	public GameObject lockedNode;

	public UILabel skillStageTitle;

	public GameObject itemPrefab;

	public GameObject itemRoot;

	public UIGrid grid;

	private List<DragonKnightSkillInfo> _stageInfo;

	private Dictionary<int, DragonKnightSkillItemRenderer> _itemDict = new Dictionary<int, DragonKnightSkillItemRenderer>();

	private GameObjectPool _itemPool = new GameObjectPool();

	/// <summary>
	/// Initialises the pool on every call, then fills the header before rebuilding the tiles.
	/// </summary>
	public void SetData(List<DragonKnightSkillInfo> stageInfo)
	{
		_stageInfo = stageInfo;
		_itemPool.Initialize(itemPrefab, itemRoot);
		ShowStageContent();
		ShowSkillContent();
	}

	public void ClearData()
	{
		using (Dictionary<int, DragonKnightSkillItemRenderer>.Enumerator tileEnumerator = _itemDict.GetEnumerator())
		{
			while (tileEnumerator.MoveNext())
			{
				KeyValuePair<int, DragonKnightSkillItemRenderer> tile = tileEnumerator.Current;
				// Tiles hold no subscriptions, so their objects are only deactivated and pooled.
				GameObject tileObject = tile.Value.gameObject;
				tileObject.SetActive(false);
				_itemPool.Release(tileObject);
			}
		}
		_itemDict.Clear();
		_itemPool.Clear();
	}

	private void Reposition()
	{
		grid.repositionNow = true;
		grid.Reposition();
	}

	private DragonKnightSkillItemRenderer CreateItemRenderer(DragonKnightSkillInfo skillInfo)
	{
		GameObject tileObject = _itemPool.AddChild(grid.gameObject);
		tileObject.SetActive(true);
		DragonKnightSkillItemRenderer tileRenderer = tileObject.GetComponent<DragonKnightSkillItemRenderer>();
		tileRenderer.SetData(skillInfo);
		return tileRenderer;
	}

	private void ShowSkillContent()
	{
		// Existing tiles are released first, so a repeated SetData does not stack tiles.
		ClearData();
		if (_stageInfo != null)
		{
			for (int i = 0; i < _stageInfo.Count; i++)
			{
				DragonKnightSkillItemRenderer tileRenderer = CreateItemRenderer(_stageInfo[i]);
				// Keys are list positions, used only to find the tiles again in ClearData.
				_itemDict.Add(i, tileRenderer);
			}
		}
		Reposition();
	}

	private void ShowStageContent()
	{
		// A null or empty list leaves the title and markers unchanged.
		if (_stageInfo != null && _stageInfo.Count > 0)
		{
			Dictionary<string, string> titleParams = new Dictionary<string, string>();
			// Keys 1 and 2 fill the matching placeholders in the localized title.
			titleParams.Add("1", _stageInfo[0].CurrentStage.ToString());
			titleParams.Add("2", _stageInfo[0].CurrentStageMaxLevel.ToString());
			skillStageTitle.text = global::I2.Loc.ScriptLocalization.GetWithPara("dragon_knight_skill_slot_title", titleParams);
			NGUITools.SetActive(masteredNode, ConfigManager.inst.DB_DragonKnightSkill.IsStageSkillsMastered(_stageInfo[0].CurrentStage));
			NGUITools.SetActive(lockedNode, ConfigManager.inst.DB_DragonKnightSkill.IsStageSkillsLocked(_stageInfo[0].CurrentStage));
		}
	}
}
