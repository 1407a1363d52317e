/*
 * Lets the player see and fill the three active skill slots. On show it prepares the pool,
 * subscribes to dungeon data updates, and builds both parts: the top slots and a pooled list of
 * the active skills of type 1. A data update refreshes only the slots, because each list item
 * listens for its own update. On hide it unsubscribes and returns every item to the pool, after
 * the item unsubscribes too.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class DragonKnightSkillSettingPopup : UI.Popup
{
	/// <summary>
	/// Serializable so each top slot's widgets can be assigned in the inspector.
	/// </summary>
	[System.Serializable]
	public class SkillSlotInfo
	{
		public GameObject slotInfoNode;

		public UISprite lockedSprite;

		public UITexture skillTexture;
	}

	private const int SKILL_SLOTS_COUNT = 3;

	public GameObject noActiveSkillHintNode;

	public SkillSlotInfo[] skillTopSlots;

	public UIScrollView scrollView;

	public UIGrid grid;

	public GameObject itemPrefab;

	public GameObject itemRoot;

	private Dictionary<int, DragonKnightSkillSettingItemRenderer> _itemDict = new Dictionary<int, DragonKnightSkillSettingItemRenderer>();

	private GameObjectPool _itemPool = new GameObjectPool();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		_itemPool.Initialize(itemPrefab, itemRoot);
		AddEventHandler();
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		RemoveEventHandler();
		ClearData();
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void UpdateUI()
	{
		ShowSkillSlotContent();
		ShowSkillSettingContent();
	}

	private void ShowSkillSlotContent()
	{
		int activeSkillSlotCount = DragonKnightUtils.GetActiveSkillSlotCount();
		DB.DragonKnightDungeonData dragonKnightDungeonData = DBManager.inst.DB_DragonKnightDungeon.GetDragonKnightDungeonData();
		// Always walks three slots. Slots at or past the unlocked count are greyed and show the
		// lock sprite; for example, with 2 unlocked, index 2 is grey and locked.
		for (int i = 0; i < SKILL_SLOTS_COUNT; i++)
		{
			if (i < skillTopSlots.Length)
			{
				if (i < activeSkillSlotCount)
				{
					GreyUtility.Normal(skillTopSlots[i].slotInfoNode);
				}
				else
				{
					GreyUtility.Grey(skillTopSlots[i].slotInfoNode);
				}
				NGUITools.SetActive(skillTopSlots[i].lockedSprite.gameObject, i >= activeSkillSlotCount);
			}
			// With no dungeon data or no assigned skills, every slot icon is cleared.
			if (dragonKnightDungeonData != null && dragonKnightDungeonData.AssignedSkill != null)
			{
				long talentId = 0L;
				// Assigned skills are keyed from 1, so slot index i reads key i + 1; a missing key
				// leaves the id at 0.
				dragonKnightDungeonData.AssignedSkill.talentSkills.TryGetValue(i + 1, out talentId);
				DragonKnightTalentInfo dragonKnightTalentInfo = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightTalentInfo(talentId);
				if (dragonKnightTalentInfo != null)
				{
					// Skips rebuilding when the slot already shows this talent's image.
					if (skillTopSlots[i].skillTexture.mainTexture == null || skillTopSlots[i].skillTexture.mainTexture.name != dragonKnightTalentInfo.image)
					{
						BuilderFactory.Instance.HandyBuild(skillTopSlots[i].skillTexture, dragonKnightTalentInfo.imagePath);
					}
				}
				else
				{
					// Clears the icon when no talent matches the stored id.
					skillTopSlots[i].skillTexture.mainTexture = null;
				}
			}
			else
			{
				skillTopSlots[i].skillTexture.mainTexture = null;
			}
		}
	}

	private void ShowSkillSettingContent()
	{
		ClearData();
		List<DragonKnightTalentInfo> dragonKnightActiveSkillsByType = ConfigManager.inst.DB_DragonKnightTalent.GetDragonKnightActiveSkillsByType(1);
		if (dragonKnightActiveSkillsByType != null)
		{
			for (int i = 0; i < dragonKnightActiveSkillsByType.Count; i++)
			{
				DragonKnightSkillSettingItemRenderer itemRenderer = CreateItemRenderer(dragonKnightActiveSkillsByType[i]);
				// Keys are list positions, used only to find the renderers again in ClearData.
				_itemDict.Add(i, itemRenderer);
			}
		}
		// The empty hint shows when the lookup returns null or an empty list.
		NGUITools.SetActive(noActiveSkillHintNode, dragonKnightActiveSkillsByType == null || dragonKnightActiveSkillsByType.Count <= 0);
		Reposition();
	}

	private void ClearData()
	{
		using (Dictionary<int, DragonKnightSkillSettingItemRenderer>.Enumerator itemEnumerator = _itemDict.GetEnumerator())
		{
			while (itemEnumerator.MoveNext())
			{
				KeyValuePair<int, DragonKnightSkillSettingItemRenderer> item = itemEnumerator.Current;
				// Unsubscribes the item from dungeon updates before its object is pooled.
				item.Value.ClearData();
				GameObject itemObject = item.Value.gameObject;
				itemObject.SetActive(false);
				_itemPool.Release(itemObject);
			}
		}
		_itemDict.Clear();
		_itemPool.Clear();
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

	private DragonKnightSkillSettingItemRenderer CreateItemRenderer(DragonKnightTalentInfo talentInfo)
	{
		GameObject itemObject = _itemPool.AddChild(grid.gameObject);
		itemObject.SetActive(true);
		DragonKnightSkillSettingItemRenderer itemRenderer = itemObject.GetComponent<DragonKnightSkillSettingItemRenderer>();
		itemRenderer.SetData(talentInfo);
		return itemRenderer;
	}

	/// <summary>
	/// Refreshes only the top slots, because list items update their own assigned hint.
	/// </summary>
	private void OnDragonKnightDataUpdated(DB.DragonKnightDungeonData dungeonData)
	{
		ShowSkillSlotContent();
	}

	private void AddEventHandler()
	{
		DBManager.inst.DB_DragonKnightDungeon.onDataUpdate += OnDragonKnightDataUpdated;
	}

	private void RemoveEventHandler()
	{
		DBManager.inst.DB_DragonKnightDungeon.onDataUpdate -= OnDragonKnightDataUpdated;
	}
}
