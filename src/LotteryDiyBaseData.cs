/*
 * Holds the lucky draw event's client-side state as decoded from server hashtables. Decode fills
 * scalar settings and progress, rebuilds the per-rank reward pools (rank1 to rank3), and merges
 * the spend counts and previous draw results keyed by slot index. The popups and the on-screen
 * entry read this state through properties and lookups. Two values are derived rather than stored:
 * RemainedGoldClaim and HasFreeReward combine top-up totals with daily score to decide whether a
 * free draw can be claimed.
 */
using System.Collections;
using System.Collections.Generic;
using DB;
using System;

public class LotteryDiyBaseData {

	public struct Params
	{
		public const string START_TIME = "start_time";
		public const string END_TIME = "end_time";
		public const string TITLE = "title";
		public const string THEME = "theme";
		public const string REWARD_RANK = "rank";
		public const string SPEND_ITEM = "spend_item";
		public const string GET_ITEM_GOLD = "get_item_gold";						// get item threshold
		public const string GET_ITEM_GOLD_NUMBER = "get_item_gold_number";			// get item number
		public const string CURRENT_GOLD = "current_gold";							// total top-up
		public const string GOLD_CLAIM_NUMBER = "gold_claim_number";				// total claimed
		public const string GET_ITEM_DAILY_SCORE = "get_item_daily_score";
		public const string GET_ITEM_DAILY_NUMBER = "get_item_daily_number";
		public const string CURRENT_DAILY_SCORE = "current_daily_score";
		public const string DAILY_IS_CLAIM = "daily_is_claim";
		public const string SPEND_NUMBER = "spend_number";
		public const string ITEM_LIST = "item_list";
	}

	/// <summary>
	/// One rank's reward pool: how many entries may be picked from it (limit) and the candidate
	/// items; each instance is filled by a single Decode call.
	/// </summary>
	public class LotteryDiyReward
	{
		public struct Params
		{
			public const string LIMIT = "limit";
			public const string ITEM_LIST = "item_list";
		}

		private long _limitCount;
		private ArrayList _itemList = new ArrayList();
		private List<RewardData> _rewardData = new List<RewardData>();

		public LotteryDiyReward()
		{
		}

		public long LimitCount
		{
			get
			{
				return _limitCount;
			}
		}

		/// <summary>
		/// Sorts the shared list in place by id on every read, so callers always see ascending ids,
		/// even if the server sent them in another order.
		/// </summary>
		public List<RewardData> RewardData
		{
			get
			{
				_rewardData.Sort((RewardData a, RewardData b) =>
				{
					return a.id.CompareTo(b.id);
				});
				return _rewardData;
			}
		}

		/// <summary>
		/// Returns true if limit changed or the item list was parsed; list entries that are not
		/// hashtables are skipped, and missing id, item_id or number fields stay 0.
		/// </summary>
		public bool Decode(Hashtable data)
		{
			bool result = false;
			if (data == null)
			{
				return false;
			}

			result |= DatabaseTools.UpdateData(data, Params.LIMIT, ref _limitCount);

			if (data[Params.ITEM_LIST] != null)
			{
				result |= DatabaseTools.CheckAndParseOrgData(data[Params.ITEM_LIST] as ArrayList, out _itemList);
				if (_itemList != null)
				{
					for (int i = 0; i < _itemList.Count; i++)
					{
						Hashtable itemData = _itemList[i] as Hashtable;

						if (itemData != null)
						{
							long id = 0;
							long itemId = 0;
							long number = 0;

							DatabaseTools.UpdateData(itemData, "id", ref id);
							DatabaseTools.UpdateData(itemData, "item_id", ref itemId);
							DatabaseTools.UpdateData(itemData, "number", ref number);

							_rewardData.Add(new RewardData(id, itemId, number));
						}
					}
				}
			}

			return result;
		}
	}

	public const int LOTTERY_RANK_COUNT = 3;

	/// <summary>
	/// One item slot; step defaults to -1 and isOpen to false when built from a rank pool, while
	/// previous-draw entries carry the server's values.
	/// </summary>
	public class RewardData
	{
		public long id;
		public long itemId;
		public long number;
		public bool isOpen;
		public long step;

		public RewardData(long id, long itemId, long number, long step = -1, bool isOpen = false)
		{
			this.id = id;
			this.itemId = itemId;
			this.number = number;
			this.step = step;
			this.isOpen = isOpen;
		}
	}

	protected long _startTime;
	protected long _endTime;
	protected string _title;
	protected long _theme;
	protected long _spendItem;
	protected long _getItemGold;
	protected long _getItemGoldNumber;
	protected long _currentGold;
	protected long _goldClaimNumber;
	protected long _getItemDailyScore;
	protected long _getItemDailyNumber;
	protected long _currentDailyScore;
	protected bool _dailyIsClaim;
	/// <summary>
	/// Keyed by rank 1..LOTTERY_RANK_COUNT; a rank absent from a Decode payload keeps its earlier
	/// pool.
	/// </summary>
	protected Dictionary<int, LotteryDiyReward> _lotteryRewards = new Dictionary<int, LotteryDiyReward>();
	protected Dictionary<int, int> _lotterySpendNumber = new Dictionary<int, int>();
	/// <summary>
	/// Previous draw results keyed by slot index; the history popup lists keys 1..Count from here.
	/// </summary>
	protected Dictionary<int, RewardData> _lotteryPrevItemDict = new Dictionary<int, RewardData>();

	public LotteryDiyBaseData()
	{
	}

	public virtual long StartTime
	{
		get
		{
			return _startTime;
		}
	}

	public virtual long EndTime
	{
		get
		{
			return _endTime;
		}
	}

	public virtual string Title
	{
		get
		{
			return _title;
		}
	}

	public virtual long Theme
	{
		get
		{
			return _theme;
		}
	}

	/// <summary>
	/// Sprite and effect names are built from the numeric theme, so theme 2 gives
	/// "icon_diy_lottery_2" and "diy_lottery_theme_2".
	/// </summary>
	public virtual string ThemeSprite
	{
		get
		{
			return "icon_diy_lottery_" + _theme;
		}
	}

	public virtual string ThemeEffect
	{
		get
		{
			return "diy_lottery_theme_" + _theme;
		}
	}

	public virtual long SpendItem
	{
		get
		{
			return _spendItem;
		}
	}

	public string SpendItemName
	{
		get
		{
			ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(_spendItem);
			if (info != null)
			{
				return info.LocName;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// Reads the player's current stock of the spend item from the item database, 0 when the player
	/// holds none.
	/// </summary>
	public virtual long SpendItemCount
	{
		get
		{
			ConsumableItemData itemData = DBManager.inst.DB_Item.Get(_spendItem);
			if (itemData != null)
			{
				return itemData.quantity;
			}
			return 0;
		}
	}

	public virtual long GetItemGold
	{
		get
		{
			return _getItemGold;
		}
	}

	public virtual long GetItemGoldNumber
	{
		get
		{
			return _getItemGoldNumber;
		}
	}

	public virtual long CurrentGold
	{
		get
		{
			return _currentGold;
		}
	}

	public virtual long GoldClaimNumber
	{
		get
		{
			return _goldClaimNumber;
		}
	}

	public virtual long GetItemDailyScore
	{
		get
		{
			return _getItemDailyScore;
		}
	}

	public virtual long GetItemDailyNumber
	{
		get
		{
			return _getItemDailyNumber;
		}
	}

	public virtual long CurrentDailyScore
	{
		get
		{
			return _currentDailyScore;
		}
	}

	public virtual bool DailyIsClaim
	{
		get
		{
			return _dailyIsClaim;
		}
	}

	public virtual Dictionary<int, LotteryDiyReward> LotteryRewards
	{
		get
		{
			return _lotteryRewards;
		}
	}

	public virtual Dictionary<int, int> LotterySpendNumber
	{
		get
		{
			return _lotterySpendNumber;
		}
	}

	public virtual Dictionary<int, RewardData> LotteryPrevItemDict
	{
		get
		{
			return _lotteryPrevItemDict;
		}
	}

	/// <summary>
	/// An empty result set counts as finished; otherwise every slot must have isOpen set.
	/// </summary>
	public bool IsPrevLotteryFinished
	{
		get
		{
			if (_lotteryPrevItemDict.Count == 0)
				return true;
			
			bool isFinished = true;

			foreach (RewardData reward in _lotteryPrevItemDict.Values)
			{
				isFinished &= reward.isOpen;
			}

			return isFinished;
		}
	}

	/// <summary>
	/// Draws earned by whole top-up steps minus those already claimed, using integer division: 2500
	/// gold with a 1000 threshold and 2 draws per step gives 2500/1000*2 = 4, minus 1 claimed = 3.
	/// A zero threshold yields 0, and the result is not clamped at zero.
	/// </summary>
	public long RemainedGoldClaim
	{
		get
		{
			long index = 0;
			if (_getItemGold != 0)
			{
				index = _currentGold / _getItemGold * _getItemGoldNumber;
				index -= _goldClaimNumber;
			}
			return index;
		}
	}

	/// <summary>
	/// True when the daily reward is unclaimed and the score has reached its target, or when any
	/// gold draws remain; either source is enough.
	/// </summary>
	public bool HasFreeReward
	{
		get
		{
			bool result = true;
			result &= !_dailyIsClaim && !(_currentDailyScore < _getItemDailyScore);
			result |= (RemainedGoldClaim > 0);
			return result;
		}
	}

	/// <summary>
	/// Lookups return null or 0 for indexes or ranks the server has not sent.
	/// </summary>
	public RewardData GetRewardDataByIndex(int index)
	{
		if (_lotteryPrevItemDict != null && _lotteryPrevItemDict.ContainsKey(index))
		{
			return _lotteryPrevItemDict[index];
		}
		return null;
	}

	public int GetSpendNumberByIndex(int index)
	{
		if (_lotterySpendNumber != null && _lotterySpendNumber.ContainsKey(index))
		{
			return _lotterySpendNumber[index];
		}
		return 0;
	}

	public int GetRewardNumByRank(int rank)
	{
		if (_lotteryRewards != null && _lotteryRewards.ContainsKey(rank))
		{
			return _lotteryRewards[rank].RewardData.Count;
		}
		return 0;
	}

	public long GetSelectableNumByRank(int rank)
	{
		if (_lotteryRewards != null && _lotteryRewards.ContainsKey(rank) && _lotteryRewards[rank] != null)
		{
			return _lotteryRewards[rank].LimitCount;
		}
		return 0;
	}

	/// <summary>
	/// Returns whether anything changed. Fields missing from the payload keep their previous
	/// values, so partial updates such as a claim response merge into the existing state.
	/// </summary>
	public bool Decode(Hashtable data)
	{
		bool result = true;
		bool dirty = false;

		if (data == null)
		{
			return false;
		}

		dirty |= DatabaseTools.UpdateData(data, Params.START_TIME, ref _startTime);
		dirty |= DatabaseTools.UpdateData(data, Params.END_TIME, ref _endTime);
		dirty |= DatabaseTools.UpdateData(data, Params.TITLE, ref _title);
		dirty |= DatabaseTools.UpdateData(data, Params.THEME, ref _theme);
		dirty |= DatabaseTools.UpdateData(data, Params.SPEND_ITEM, ref _spendItem);
		dirty |= DatabaseTools.UpdateData(data, Params.GET_ITEM_GOLD, ref _getItemGold);
		dirty |= DatabaseTools.UpdateData(data, Params.GET_ITEM_GOLD_NUMBER, ref _getItemGoldNumber);
		dirty |= DatabaseTools.UpdateData(data, Params.CURRENT_GOLD, ref _currentGold);
		dirty |= DatabaseTools.UpdateData(data, Params.GOLD_CLAIM_NUMBER, ref _goldClaimNumber);
		dirty |= DatabaseTools.UpdateData(data, Params.GET_ITEM_DAILY_SCORE, ref _getItemDailyScore);
		dirty |= DatabaseTools.UpdateData(data, Params.GET_ITEM_DAILY_NUMBER, ref _getItemDailyNumber);
		dirty |= DatabaseTools.UpdateData(data, Params.CURRENT_DAILY_SCORE, ref _currentDailyScore);
		dirty |= DatabaseTools.UpdateData(data, Params.DAILY_IS_CLAIM, ref _dailyIsClaim);

		// Rank blocks are read from keys "rank1" to "rank3"; a present block fully replaces that
		// rank's pool. Since result never leaves true, the mere presence of a rank, spend_number
		// or item_list block reports a change.
		for (int i = 1; i <= LOTTERY_RANK_COUNT; i++)
		{
			if (data[Params.REWARD_RANK + i] != null)
			{
				LotteryDiyReward reward = new LotteryDiyReward();
				reward.Decode(data[Params.REWARD_RANK + i] as Hashtable);
				_lotteryRewards.Remove(i);
				_lotteryRewards.Add(i, reward);
				dirty |= result;
			}
		}

		if (data[Params.SPEND_NUMBER] != null)
		{
			Hashtable spendTable = data[Params.SPEND_NUMBER] as Hashtable;
			if (spendTable != null)
			{
				// Each entry is upserted: an index key that fails to parse becomes 0, and values
				// are read back through the key's string form.
				IEnumerator key = spendTable.Keys.GetEnumerator();
				while (key.MoveNext())
				{
					int index = 0;
					int number = 0;
					int.TryParse(key.Current.ToString(), out index);
					int.TryParse(spendTable[key.Current.ToString()].ToString(), out number);

					if (_lotterySpendNumber.ContainsKey(index))
					{
						_lotterySpendNumber.Remove(index);						
					}
					_lotterySpendNumber.Add(index, number);
				}
			}
			dirty |= result;
		}

		if (data[Params.ITEM_LIST] != null)
		{
			Hashtable prevItemTable = data[Params.ITEM_LIST] as Hashtable;
			if (prevItemTable != null)
			{
				IEnumerator key = prevItemTable.Keys.GetEnumerator();
				while (key.MoveNext())
				{
					int index = 0;
					int.TryParse(key.Current.ToString(), out index);

					long id = 0;
					long itemId = 0;
					long number = 0;
					long step = 0;
					long isOpen = 0;
					// A slot whose value is not a hashtable is still stored, with all fields 0 and
					// isOpen false; is_open counts as opened only when it equals 1.
					Hashtable itemHashtable = prevItemTable[key.Current.ToString()] as Hashtable;
					if (itemHashtable != null)
					{
						DatabaseTools.UpdateData(itemHashtable, "id", ref id);
						DatabaseTools.UpdateData(itemHashtable, "item_id", ref itemId);
						DatabaseTools.UpdateData(itemHashtable, "number", ref number);
						DatabaseTools.UpdateData(itemHashtable, "is_open", ref isOpen);
						DatabaseTools.UpdateData(itemHashtable, "step", ref step);
					}

					if (_lotteryPrevItemDict.ContainsKey(index))
					{
						_lotteryPrevItemDict.Remove(index);
					}
					_lotteryPrevItemDict.Add(index, new RewardData(id, itemId, number, step, isOpen == 1));
				}
			}
			else
			{
				_lotteryPrevItemDict.Clear();
			}

			dirty |= result;
		}

		return dirty;
	}
}
