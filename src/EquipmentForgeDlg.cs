/*
 * Hosts the forge list. It picks the tab from the open parameters, builds the sorted scroll list
 * for that tab and hands it to content. Tab 0 lists the scrolls the player holds in the item bag;
 * the other tabs list every configured scroll of the equipment type mapped from the tab index. It
 * watches item, user and hero or dragon knight data so the list is rebuilt when counts or the
 * character change. OnHide saves the selection and unsubscribes. bagType chooses which config,
 * inventory and character the whole screen uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;

public class EquipmentForgeDlg : Dialog
{
	/// <summary>
	/// Opening arguments. An index of -1 opens tab 0, and a currentSelectInfoID of zero lets the
	/// list select its first entry.
	/// </summary>
	public class Parameter : Dialog.DialogParameter
	{
		public long currentSelectInfoID;
		public BagType bagType;
		public int index = -1;
	}
	
	public EquipmentForgeTabBar 	tabBar;
	public EquipmentForgeContent 	content;
	public GameObject 				empty;
	
	private List<ConfigEquipmentScrollInfo> 	currentList;
	private long currentSelectInfoID = 0;
	private BagType bagType;
	private int index = -1;
	
	/// <summary>
	/// Runs after OnShow has set bagType, because both list building and the choice of character
	/// subscription depend on it.
	/// </summary>
	private void Init()
	{
		if(index != -1)
		{
			tabBar.SelectedIndex = index;
		}
		else
		{
			tabBar.SelectedIndex = 0;
		}
		
		// The handler is called directly here; the tab bar's callback is only assigned afterwards
		// in AddEventHandler.
		HandleTabSelected(tabBar.SelectedIndex);
		AddEventHandler();
	}
	
	public void Dispose()
	{
		RemoveEventHandler();
		content.Dispose();
	}

	#region Tab and List

	enum SORT_TYPE
	{
		TYPE0,
		TYPE1,
	}

	/// <summary>
	/// Branches on tabBar.SelectedIndex, not on the argument; the argument is only stored in index.
	/// </summary>
	void HandleTabSelected(int index)
	{
		if(tabBar.SelectedIndex == 0)
		{
			List<ConsumableItemData> scrollsData = ItemBag.Instance.GetConsumableScrollItems(bagType);
			currentList = new List<ConfigEquipmentScrollInfo>();
			for(int i = 0; i<scrollsData.Count; i++)
			{
				// Each held scroll item is mapped to its scroll config by item id.
				ConfigEquipmentScrollInfo data = ConfigManager.inst.GetEquipmentScroll(bagType).GetDataByItemID(scrollsData[i].internalId);
				currentList.Add(data);
			}
			this.Sort(currentList);
		}
		else
		{
			this.currentList = ConfigManager.inst.GetEquipmentScroll(bagType).GetScrollListByEquipmentType(HeroItemUtils.GetItemTypeByIndex(tabBar.SelectedIndex, bagType), bagType);
			this.Sort(this.currentList);
		}
		
		empty.SetActive(currentList.Count == 0);
		// clear is true exactly when no id is remembered, so the list then falls back to its first
		// entry.
		content.Init(bagType, currentList, currentSelectInfoID == 0, currentSelectInfoID);

		this.index = index;
	}

		
	
	private void AddEventHandler()
	{
		tabBar.OnSelectedHandler = HandleTabSelected;

		// Remove-then-add keeps one subscription per handler across repeated shows.
		DBManager.inst.DB_Item.onDataChanged -= OnConsumableCountChanged;
		DBManager.inst.DB_Item.onDataChanged += OnConsumableCountChanged;

		DBManager.inst.DB_Item.onDataRemoved -= OnConsumableCountChanged;
		DBManager.inst.DB_Item.onDataRemoved += OnConsumableCountChanged;

		DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
		DBManager.inst.DB_User.onDataChanged += OnUserDataChanged;
		// Only the character matching bagType is watched. RemoveEventHandler checks the same
		// bagType, so it detaches the same handler.
		if (bagType == BagType.Hero)
		{
			DBManager.inst.DB_hero.onDataChanged -= OnHeroDataChanged;
			DBManager.inst.DB_hero.onDataChanged += OnHeroDataChanged;
		}
		else
		{
			DBManager.inst.DB_DragonKnight.onDataChanged -= OnDragonKinightDataChanged;
			DBManager.inst.DB_DragonKnight.onDataChanged += OnDragonKinightDataChanged;
		}
	}

	private void RemoveEventHandler()
	{
		tabBar.OnSelectedHandler = null;
		DBManager.inst.DB_Item.onDataChanged -= OnConsumableCountChanged;
		DBManager.inst.DB_User.onDataChanged -= OnUserDataChanged;
		DBManager.inst.DB_Item.onDataRemoved -= OnConsumableCountChanged;
		if (bagType == BagType.Hero)
		{
			DBManager.inst.DB_hero.onDataChanged -= OnHeroDataChanged;
		}
		else
		{
			DBManager.inst.DB_DragonKnight.onDataChanged -= OnDragonKinightDataChanged;
		}
	}
	
	private void OnHeroDataChanged(long uid)
	{
		OnUserDataChanged(uid);
	}
	
	private void OnDragonKinightDataChanged(DragonKnightData dragonKnightData)
	{
		// Forwards the knight's owner id so the player filter in OnUserDataChanged applies.
		OnUserDataChanged(dragonKnightData.UserId);
	}

	/// <summary>
	/// Ignores changes to other players. The rebuild passes no target id and clear false, so
	/// content keeps its own remembered selection.
	/// </summary>
	private void OnUserDataChanged(long uid)
	{
		if(uid != PlayerData.inst.uid)
			return;

		if(tabBar.SelectedIndex == 0)
		{
			List<ConsumableItemData> scrollsData = ItemBag.Instance.GetConsumableScrollItems(bagType);
			currentList = new List<ConfigEquipmentScrollInfo>();
			for(int i = 0; i<scrollsData.Count; i++)
			{
				ConfigEquipmentScrollInfo data = ConfigManager.inst.GetEquipmentScroll(bagType).GetDataByItemID(scrollsData[i].internalId);
				currentList.Add(data);
			}
		}
		else
		{
			this.currentList = ConfigManager.inst.GetEquipmentScroll(bagType).GetScrollListByEquipmentType(HeroItemUtils.GetItemTypeByIndex(tabBar.SelectedIndex, bagType), bagType);
		}
		
		this.Sort(this.currentList);
		content.Init(bagType, this.currentList);
	}

	/// <summary>
	/// Rebuilds on any item change or removal without a player filter, since the held scrolls
	/// listed on tab 0 come from the item bag.
	/// </summary>
	private void OnConsumableCountChanged(long itemId)
	{
		if(tabBar.SelectedIndex == 0)
		{
			List<ConsumableItemData> scrollsData = ItemBag.Instance.GetConsumableScrollItems(bagType);
			currentList = new List<ConfigEquipmentScrollInfo>();
			for(int i = 0; i<scrollsData.Count; i++)
			{
				ConfigEquipmentScrollInfo data = ConfigManager.inst.GetEquipmentScroll(bagType).GetDataByItemID(scrollsData[i].internalId);
				currentList.Add(data);
			}
			this.Sort(currentList);
		}
		else
		{
			this.currentList = ConfigManager.inst.GetEquipmentScroll(bagType).GetScrollListByEquipmentType(HeroItemUtils.GetItemTypeByIndex(tabBar.SelectedIndex, bagType), bagType);
			this.Sort(this.currentList);
		}
		
		empty.SetActive(currentList.Count == 0);
		content.Init(bagType, this.currentList);
	}

	/// <summary>
	/// Orders by type ascending, then quality descending, then heroLevelMin descending, then
	/// tendency ascending. Example: same type with qualities 3 and 5 puts 5 first; same type and
	/// quality with minimum levels 20 and 10 puts 20 first.
	/// </summary>
	private void Sort(List<ConfigEquipmentScrollInfo> list)
	{
		list.Sort((ConfigEquipmentScrollInfo x, ConfigEquipmentScrollInfo y) =>
		          {
			ConfigEquipmentMainInfo m_x = ConfigManager.inst.GetEquipmentMain(bagType).GetData(x.equipmenID);
			ConfigEquipmentMainInfo m_y = ConfigManager.inst.GetEquipmentMain(bagType).GetData(y.equipmenID);

			if(m_x.type == m_y.type)
			{
				if(m_x.quality == m_y.quality)
				{
					if(m_x.heroLevelMin == m_y.heroLevelMin)
					{
						return m_x.tendency.CompareTo(m_y.tendency);
					}
					else
					{
						return m_y.heroLevelMin.CompareTo(m_x.heroLevelMin);
					}
				}
				else
				{
					//Rare level
					return m_y.quality.CompareTo(m_x.quality);

				}
			}
			else
			{
				//Type
				return m_x.type.CompareTo(m_y.type);
			}
		});
	}
	
	#endregion

	/// <summary>
	/// Opens the hero or dragon knight treasury dialog according to bagType.
	/// </summary>
	public void OnGotoClick()
	{
		EquipmentTreasuryDlg.Parameter p = new EquipmentTreasuryDlg.Parameter();
		p.bagType = bagType;

		UIManager.inst.OpenDlg(bagType == BagType.Hero ? "Equipment/EquipmentTreasuryDlg" : "Equipment/DragonKnightEquipmentTreasuryDialog", p);
	}

	#region UIController
	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		
		
	}
	
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		
		// Fields are overwritten only when a parameter is given. A show without one reuses the
		// selection saved in OnHide and the earlier tab and bag type.
		if (orgParam != null)
		{
			currentSelectInfoID = (orgParam as EquipmentForgeDlg.Parameter).currentSelectInfoID;
			index = (orgParam as EquipmentForgeDlg.Parameter).index;
			bagType = (orgParam as EquipmentForgeDlg.Parameter).bagType;
		}
		
		Init();
	}
	
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		if (content != null)
		{
			// Saved before Dispose so that a later OnShow without parameters restores the same
			// entry.
			currentSelectInfoID = content.currentSelectInfoID;
		}
		
		Dispose();
		
		base.OnHide(orgParam);
	}

	#endregion
	
}
