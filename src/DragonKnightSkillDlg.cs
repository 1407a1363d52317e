/*
 * Lists skill stages in a scrolling grid, with one pooled stage renderer per configured stage.
 * Showing builds the list and hiding tears it down, and each renderer clears its own skill items
 * before it goes back to the pool. Stages are added in dictionary order up to and including the
 * first locked stage, and the stages after it are not shown.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DragonKnightSkillDlg : UI.Dialog
{
	public UIScrollView scrollView;

	public UIGrid grid;

	public GameObject itemPrefab;

	public GameObject itemRoot;

	/// <summary>
	/// Keyed by stage id so ClearData can reach every renderer that was built.
	/// </summary>
	private Dictionary<int, DragonKnightSkillStageRenderer> itemDict = new Dictionary<int, DragonKnightSkillStageRenderer>();

	private GameObjectPool itemPool = new GameObjectPool();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		itemPool.Initialize(itemPrefab, itemRoot);
		ShowDragonKnightSkill();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ClearData();
	}

	private void ShowDragonKnightSkill()
	{
		ClearData();
		Dictionary<int, List<DragonKnightSkillInfo>> dragonKnightAllStageInfo = ConfigManager.inst.DB_DragonKnightSkill.GetDragonKnightAllStageInfo();
		if (dragonKnightAllStageInfo != null && dragonKnightAllStageInfo.Count > 0)
		{
			// Checked at the top of the next pass, so the stage that sets it is still rendered
			// before the loop stops. Example: if stage 2 is locked, stages 1 and 2 appear and
			// stage 3 does not.
			bool lockedStageShown = false;
			foreach (KeyValuePair<int, List<DragonKnightSkillInfo>> item in dragonKnightAllStageInfo)
			{
				if (lockedStageShown)
				{
					break;
				}
				DragonKnightSkillStageRenderer stageRenderer = CreateItemRenderer(item.Value);
				itemDict.Add(item.Key, stageRenderer);
				lockedStageShown = ConfigManager.inst.DB_DragonKnightSkill.IsStageSkillsLocked(item.Key);
			}
		}
		Reposition();
	}

	private void ClearData()
	{
		using (Dictionary<int, DragonKnightSkillStageRenderer>.Enumerator stageEnumerator = itemDict.GetEnumerator())
		{
			while (stageEnumerator.MoveNext())
			{
				KeyValuePair<int, DragonKnightSkillStageRenderer> stage = stageEnumerator.Current;
				// The stage renderer releases its own skill tiles before its object is deactivated
				// and pooled.
				stage.Value.ClearData();
				GameObject stageObject = stage.Value.gameObject;
				stageObject.SetActive(false);
				itemPool.Release(stageObject);
			}
		}
		itemDict.Clear();
		itemPool.Clear();
	}

	private void Reposition()
	{
		grid.repositionNow = true;
		grid.Reposition();
		scrollView.ResetPosition();
		// Deactivating and reactivating the scroll view object after the reset runs its enable
		// logic again with the new layout.
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}

	private DragonKnightSkillStageRenderer CreateItemRenderer(List<DragonKnightSkillInfo> stageInfo)
	{
		GameObject stageObject = itemPool.AddChild(grid.gameObject);
		stageObject.SetActive(true);
		DragonKnightSkillStageRenderer stageRenderer = stageObject.GetComponent<DragonKnightSkillStageRenderer>();
		stageRenderer.SetData(stageInfo);
		return stageRenderer;
	}
}
