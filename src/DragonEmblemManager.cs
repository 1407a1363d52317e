/*
 * Keeps the client-side dragon emblem state. It sends embed, enhance and smelt requests to the
 * server, builds filtered and sorted emblem lists from the item bag and the emblem config, and
 * tracks which emblems were newly gained. The single instance is created on first use, and Init
 * must be called so that item database events are hooked and the per-item count cache is seeded
 * once the game mode is ready. Item create and update events compare bag counts with that cache to
 * mark new emblems, and GetComponentDataList consumes those marks. Smelt picks are kept in a
 * separate dictionary of item ID to count.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using DB;
using I2.Loc;
public class DragonEmblemManager 
{
	/// <summary>
	/// Non-null only while an enhance request is waiting for its response; GetComponentDataList
	/// reads it to skip new-flag marking.
	/// </summary>
	public DragonEmblemComponentData ToEnhanceEmblemData;
	public Action<DragonEmblemInfo> OnSmeltDataChanged;
	/// <summary>
	/// Item ID to the count picked for smelting, edited through AddSmelterPickedCount.
	/// </summary>
	private Dictionary<long, long> _smelterItemDict = new Dictionary<long, long>();
	/// <summary>
	/// Last known bag count per emblem item, used as the baseline for deciding whether an emblem is
	/// new.
	/// </summary>
	private Dictionary<long, long> emblemCountDic = new Dictionary<long, long>();
	/// <summary>
	/// Emblem IDs flagged as new; GetComponentDataList clears the whole set each time it runs.
	/// </summary>
	private HashSet<long> newFlagSet = new HashSet<long>();
	public Dictionary<long, long> SmelterItemDict => _smelterItemDict;
	private static DragonEmblemManager instance = null;
	public static DragonEmblemManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DragonEmblemManager();
			}
			return instance;
		}
	}
	public void Init()
	{
		GameEngine.Instance.OnGameModeReady += OnGameModeReady;
	}
	private void OnGameModeReady()
	{
		// Create and update events can set new flags, while change events only refresh the count
		// cache.
		DB.DBManager.inst.DB_Item.onDataCreated += UpdateNewFlagCount;
		DB.DBManager.inst.DB_Item.onDataUpdated += UpdateNewFlagCount;
		DB.DBManager.inst.DB_Item.onDataChanged += OnItemChanged;
		InitEmblemCount();
	}
	public void Dispose()
	{
		DB.DBManager.inst.DB_Item.onDataCreated -= UpdateNewFlagCount;
		DB.DBManager.inst.DB_Item.onDataUpdated -= UpdateNewFlagCount;
		DB.DBManager.inst.DB_Item.onDataChanged -= OnItemChanged;
		GameEngine.Instance.OnGameModeReady -= OnGameModeReady;
		newFlagSet.Clear();
	}
	public void RequestEnhance(DragonEmblemComponentData data, Action callbackComplete)
	{
		Hashtable postData = new Hashtable();
		postData["item_id"] = data.ItemID;
		// Slots are zero-based locally but one-based in the request, so local slot 0 is sent as
		// slot_id 1.
		postData["slot_id"] = data.slotIndex + 1;
		ToEnhanceEmblemData = data;
		RequestManager.inst.SendRequest("dragon:emblemStrengthen", postData, (bool ret, object obj) =>
		{
			if (ret)
			{
				if (callbackComplete != null)
				{
                    callbackComplete();
				}
			}
            // This is cleared whether or not the request succeeded, and the completion callback
            // runs only on success.
            ToEnhanceEmblemData = null;
		}, true);
	}
	public void RequestEmbedOrRemove(long itemID, int slotID, Action callbackComplete)
	{
		Hashtable postData = new Hashtable();
		postData["item_id"] = itemID;
		postData["slot_id"] = slotID + 1;
		RequestManager.inst.SendRequest("dragon:emblemEmbed", postData, (bool ret, object obj) =>
		{
			if (ret)
			{
				if (callbackComplete != null)
				{
					callbackComplete();
				}
			}
		}, true);
	}
	public void RequestSmelt(long uid, Hashtable itemCountTable, Action callbackComplete)
	{
		Hashtable postData = new Hashtable();
		postData["uid"] = uid;
		postData["itemHash"] = itemCountTable;
		RequestManager.inst.SendRequest("dragon:emblemMelting", postData, (bool ret, object obj) =>
		{
			if (ret)
			{
				if (callbackComplete != null)
				{
					callbackComplete();
				}
			}
		}, true);
	}
	public List<DragonEmblemComponentData> GetComponentDataList(long emblemType)
	{
		List<ConsumableItemData> items = ItemBag.Instance.GetDragonEmblemItems();
		List<DragonEmblemComponentData> result = new List<DragonEmblemComponentData>();
		for (int index = 0; index < items.Count; index++)
		{
			ConsumableItemData itemData = items[index];
			DragonEmblemInfo emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemData.internalId);
			// In this method a type of 0 means no filter, while the other list methods use -1 for
			// that.
			if (emblemType != 0L && emblemInfo.emblemType != emblemType) continue; //筛选条件
			int equipCount = GetEquipedCount(emblemInfo.itemID);
			int slotIndex = -1;
			// Each equipped copy takes the next matching slot index; once equipCount runs out a
			// single entry with slot -1 is added and the loop stops.
			for (int i = 0; i < itemData.quantity; i++)
			{
				slotIndex = equipCount-- > 0 ? GetNextSlotIndex(emblemInfo.itemID, slotIndex + 1) : -1;
				DragonEmblemComponentData data =new DragonEmblemComponentData(emblemInfo.internalId,slotIndex,false);
				result.Add(data);
				if (slotIndex < 0) break;//超过已装备数量改为未装备
			}
		}
		//排序
		result.Sort((x, y) =>
		{
			// Equipped entries (slot at least 0) go ahead of unequipped ones (slot -1); for
			// example, slot 2 against -1 gives -1 - 2 = -3, so the equipped one sorts first.
			// Within each group, entries are ordered by ascending item priority, not by slot.
			bool equipedX = x.slotIndex >= 0;
			bool equipedY = y.slotIndex >= 0;
			if (equipedX != equipedY) return y.slotIndex - x.slotIndex;
			return x.itemInfo.Priority - y.itemInfo.Priority;
		});
		// While an enhance is pending, new flags are not applied, but they are still cleared
		// below.
		if (ToEnhanceEmblemData == null)
		{
			for (int index = 0; index < result.Count; index++)
			{
				DragonEmblemComponentData dataItem = result[index];
				dataItem.isNew = CheckNewFlag(dataItem.EmblemID);
			}
		}
		ClearNewFlags();
		return result;
	}
	public List<DragonEmblemInfo> GetEmblemInfoList(long emblemType = -1)
	{
		List<ConsumableItemData> items = ItemBag.Instance.GetDragonEmblemItems();
		List<DragonEmblemInfo> result = new List<DragonEmblemInfo>();
		for (int index = 0; index < items.Count; index++)
		{
			ConsumableItemData itemData = items[index];
			DragonEmblemInfo emblemitem = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemData.internalId);
			if (emblemType != -1L && emblemitem.emblemType != emblemType) continue;//根据类型筛选
			// Emblems whose copies are all equipped are left out; each bag entry adds one info,
			// whatever its quantity.
			long availableCount = GetAvailableEmblemCount(emblemitem.itemID);
			if (availableCount <= 0) continue;
			result.Add(emblemitem);
		}
		result.Sort((x, y) =>
		{
			ItemStaticInfo infox = ConfigManager.inst.DB_Items.GetItem(x.itemID);
			ItemStaticInfo infoy = ConfigManager.inst.DB_Items.GetItem(y.itemID);
			return infox.Priority - infoy.Priority;
		});
		return result;
	}
	public List<DragonEmblemInfo> GetSmeltInfoList(long emblemType = -1)
	{
		// Unlike GetEmblemInfoList, this walks every configured emblem rather than the bag, and
		// keeps only those with free copies.
		List<DragonEmblemInfo> infoList = ConfigManager.inst.DB_DragonEmblem.GetInfoList();
		List<DragonEmblemInfo> partlyInfoList = new List<DragonEmblemInfo>();
		if (infoList != null)
		{
			for (int i = 0; i < infoList.Count; i++)
			{
				DragonEmblemInfo info = infoList[i];
				if (emblemType != -1L && info.emblemType != emblemType) continue;//根据类型筛选
				long availableCount = GetAvailableEmblemCount(info.itemID);
				if (availableCount <= 0) continue;//只有未装备数量大于0了才显示
				partlyInfoList.Add(info);
			}
		}
		partlyInfoList.Sort((x, y) =>
		{
			ItemStaticInfo infox = ConfigManager.inst.DB_Items.GetItem(x.itemID);
			ItemStaticInfo infoy = ConfigManager.inst.DB_Items.GetItem(y.itemID);
			return infox.Priority - infoy.Priority;
		});
		return partlyInfoList;
	}
	public bool IsEnhancedToMax(long emblemID)
	{
		DragonEmblemInfo dragonEmblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfo(emblemID);
		// The enhance cap depends on the emblem's quality; an emblem at or above that level counts
		// as maxed.
		long maxEnchanceLevel = ConfigManager.inst.DB_DragonEmblem.GetMaxEnhanceLevel(dragonEmblemInfo.quality);
		return dragonEmblemInfo.level >= maxEnchanceLevel;
	}
	public int GetEquipedCount(long itemID)
	{
		// An ID of 0 returns 0 without scanning the slot list.
		if (itemID == 0) return 0;
		int count = 0;
		// Each array position is one slot holding the item ID equipped there, so duplicates count
		// once per slot.
		long[] emblemItems = PlayerData.inst.dragonData.EmblemItemIDList;
		for (int i = 0; i < emblemItems.Length; i++)
		{
			if (itemID == emblemItems[i]) count++;
		}
		return count;
	}
	public long GetAvailableEmblemCount(long itemID)
	{
		long equipedCount = GetEquipedCount(itemID);
		long itemCount = ItemBag.Instance.GetItemCount(itemID);
		// Example: 3 in the bag with 1 equipped gives 2; if more are equipped than held, the
		// result is clamped to 0.
		return Math.Max(itemCount - equipedCount, 0);
	}
	public DragonEmblemInfo GetEmblemInfoBySlot(long slotIndex)
	{
		long[] emblems = PlayerData.inst.dragonData.EmblemItemIDList;
		// Out-of-range indices return null instead of throwing.
		if (slotIndex < 0 || slotIndex >= emblems.Length) return null;
		long itemID = emblems[slotIndex];
		return ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemID);
	}
	public int GetSlotIndexByEmblemItemID(long itemID)
	{
		return GetNextSlotIndex(itemID, 0);
	}
	private int GetNextSlotIndex(long itemID, int startIndex)
	{
		long[] emblemItemIDList = PlayerData.inst.dragonData.EmblemItemIDList;
		// Scanning from startIndex lets callers step through several slots holding the same item,
		// as GetComponentDataList does.
		for (int i = startIndex; i < emblemItemIDList.Length; i++)
		{
			if (itemID == emblemItemIDList[i]) return i;
		}
		return -1;
	}
	public bool IsBenefitUnlocked(long emblemID, long skillID, int index)
	{
		DragonEmblemInfo emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfo(emblemID);
		ConfigDragonSkillMainInfo skillInfo = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(skillID);
		// A skill with no config entry counts as level 0, so only benefits with a required level
		// of 0 or less unlock.
		long level = skillInfo != null ? skillInfo.level : 0L;
		// Index 0 maps to the first requirement and 1 to the second; any other index falls through
		// to the third.
		if (index == 0) return level >= emblemInfo.benefitReqLevel_1;
		else if (index == 1) return level >= emblemInfo.benefitReqLevel_2;
		else return level >= emblemInfo.benefitReqLevel_3;
	}
	public long GetBenefitUnlockLevel(long emblemID, int index)
	{
		DragonEmblemInfo emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfo(emblemID);
		if (index == 0) return emblemInfo.benefitReqLevel_1;
		else if (index == 1) return emblemInfo.benefitReqLevel_2;
		else return emblemInfo.benefitReqLevel_3;
	}
	public void PushSmelterDataChange (DragonEmblemInfo emblemInfo)
	{
		if (OnSmeltDataChanged != null)
		{
			OnSmeltDataChanged(emblemInfo);
		}
	}
	public long GetSmelterPickedCount(long itemId)
	{
		if (SmelterItemDict.ContainsKey(itemId))
		{
			return SmelterItemDict[itemId];
		}
		return 0;
	}
	public void AddSmelterPickedCount(long itemId, long itemCount)
	{
		// A first entry is stored as given, even when the count is 0; later calls overwrite with a
		// positive count or remove the key when the count is 0 or less.
		if (!SmelterItemDict.ContainsKey(itemId))
		{
			SmelterItemDict.Add(itemId, itemCount);
		}
		else if (itemCount > 0)
		{
			SmelterItemDict[itemId] = itemCount;
		}
		else
		{
			SmelterItemDict.Remove(itemId);
		}
	}

	public void ShowCollectEffect(string itemImage, long count)
	{
		// The animator is cleared first so that only this single item flies to the collection
		// target.
		RewardsCollectionAnimator.Instance.Clear();

		Item2RewardInfo.Data data = new Item2RewardInfo.Data();
		data.count = count;
		data.image = itemImage;
		RewardsCollectionAnimator.Instance.itemsTL.Add(data);
		RewardsCollectionAnimator.Instance.CollectItemsTL(false);

		AudioManager.Instance.StopAndPlaySound("sfx_rural_resource_boost");
	}
	private void InitEmblemCount()
	{
		List<ConsumableItemData> items = ItemBag.Instance.GetDragonEmblemItems();
		for (int index = 0; index < items.Count; index++)
		{
			ConsumableItemData itemData = items[index];
			// Only IDs that are missing are seeded, so counts already cached are kept.
			if (!emblemCountDic.ContainsKey(itemData.internalId))
			{
				emblemCountDic.Add(itemData.internalId, itemData.quantity);
			}
		}
	}
	private long GetEmblemCount(long itemID)
	{
		if(emblemCountDic.ContainsKey(itemID))
		{
			return emblemCountDic[itemID];
		}
		return 0;
	}
	private void OnItemChanged(long itemID)
	{
		DragonEmblemInfo emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemID);
		if (emblemInfo != null)
		{
			long count = ItemBag.Instance.GetItemCount(itemID);
			// A count of 0 or less drops the key, so a later gain of that emblem is treated as new
			// by UpdateNewFlagCount.
			if(count > 0)
			{
				emblemCountDic[itemID] = count;
			}
			else
			{
				if (emblemCountDic.ContainsKey(itemID))
				{
					emblemCountDic.Remove(itemID);
				}
			}
		}
	}
	private void UpdateNewFlagCount(long itemID)
	{
		DragonEmblemInfo emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemID);
		if (emblemInfo != null)
		{
			long newCount = ItemBag.Instance.GetItemCount(emblemInfo.itemID);
			if(emblemCountDic.ContainsKey(emblemInfo.itemID))
			{
				long oldCount = GetEmblemCount(emblemInfo.itemID);
				// The flag is set only when the bag now holds more than the cached baseline; an
				// equal or lower count clears it.
				if(newCount > oldCount)
				{
					newFlagSet.Add(emblemInfo.internalId);
				}
				else
				{
					newFlagSet.Remove(emblemInfo.internalId);
				}
			}
			else
			{
				// An emblem with no cached count is always flagged as new.
				newFlagSet.Add(emblemInfo.internalId);
			}
		}
	}
	private void ClearNewFlags()
	{
		newFlagSet.Clear();
	}
	private bool CheckNewFlag(long emblemID)
	{
		return newFlagSet.Contains(emblemID);
	}
	public bool HasNewFlag()
	{
		return newFlagSet.Count > 0;
	}
	public string GetItemTip(long itemID)
	{
		StringBuilder sb = new StringBuilder();
		string subTitle = ScriptLocalization.Get("item_dragon_emblem_description", true);
		sb.Append(subTitle);
		DragonEmblemInfo emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemID);
		List<Benefits.BenefitValuePair> benefits = emblemInfo.GetBenefits();
		for(int i = 0; i < benefits.Count; i++)
		{
            // Each benefit adds a line with its property name and display value, then a second
            // line with its unlock level.
            sb.Append('\n');
            Benefits.BenefitValuePair pair = benefits[i];
            PropertyDefinition pd = ConfigManager.inst.DB_Properties[pair.internalID];
            sb.Append(pd.Name);
            sb.Append(' ');
            sb.Append(pd.ConvertToDisplayString(pair.value));
            sb.Append('\n');
            long benefitLv = GetBenefitUnlockLevel(emblemInfo.internalId, i);
            // The unlock level of the benefit at the same position, i, fills the localized
            // requirement text.
            string TextFormat = Utils.XLAT("dragon_emblem_level_needed_subtitle","0", benefitLv.ToString());
			sb.Append(TextFormat);
		}
		return sb.ToString();
	}
	public string GetTypeName(long type)
	{
		// Types other than 1 to 4 return an empty string.
		string name = "";
		switch(type)
		{
			case 1:
				name = Utils.XLAT("dragon_emblem_blade_name");
				break;
			case 2:
				name = Utils.XLAT("dragon_emblem_shield_name");
				break;
			case 3:
				name = Utils.XLAT("dragon_emblem_strength_name");
				break;
			case 4:
				name = Utils.XLAT("dragon_emblem_king_name");
                break;
		}
		return name;
	}
}
