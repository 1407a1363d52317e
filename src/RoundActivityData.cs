/*
 * A timed event played in rounds. Besides the base schedule it holds the current round (its
 * config id and index), the score and ranks of the player or alliance, the current round's score
 * targets with their reward items, and the first-place reward of the overall ranking, all decoded
 * from the server Hashtable.
 */
using DB;
using System.Collections;
using System.Collections.Generic;

public class RoundActivityData : ActivityBaseData, IRankUIRewardData
{
	struct Params
	{
		public const string ROUND = "round";
		public const string TOTAL_ROUNDS = "total_round";
		public const string CONFIG_ID = "config_id";
		public const string INDEX = "index";
		public const string END_TIME = "end_time";
		public const string SCORE = "score";
		public const string ROUND_RANK = "rank";
		public const string TOTAL_RANK = "total_rank";
		public const string STRONGHOLD_LEVEL = "stronghold_level";
		public const string OPEN_RANKING = "open_ranking";
		public const string TARGET_SCORES = "target_scores";
		public const string REWARDS = "rewards";
		public const string TOP_ONE_REWARDS = "top_one_rewards";
		public const string ITEM_ID = "item_id";
		public const string VALUE = "value";
	}

	public class RoundData
	{
		public int configId;
		public int index;
		/// <summary>
		/// When this round ends (server seconds); the next round's data is loaded then.
		/// </summary>
		public long endTime;

		public int ActivitySubConfigID
		{
			get { return configId; }
		}

		public void Decode(Hashtable source)
		{
			DatabaseTools.UpdateData(source, Params.CONFIG_ID, ref configId);
			DatabaseTools.UpdateData(source, Params.INDEX, ref index);
			DatabaseTools.UpdateData(source, Params.END_TIME, ref endTime);
		}
	}

	RoundData _currentRound = new RoundData();
	int _totalRounds;
	long _currentRoundScore;
	int _currentRoundRank;
	int _activityRank;
	int _strongholdLevel;
	bool _isOpenRanking;
	List<long> _targetScores = new List<long>();
	List<long> _currentItems = new List<long>();
	Dictionary<long, long> _currentRewardItems = new Dictionary<long, long>();
	List<long> _topOneItems = new List<long>();
	Dictionary<long, long> _topOneRewardItems = new Dictionary<long, long>();

	public override void Decode(Hashtable source)
	{
		base.Decode(source);
		if (source == null)
			return;
		if (source[Params.ROUND] is Hashtable)
			_currentRound.Decode(source[Params.ROUND] as Hashtable);
		DatabaseTools.UpdateData(source, Params.TOTAL_ROUNDS, ref _totalRounds);
		DatabaseTools.UpdateData(source, Params.SCORE, ref _currentRoundScore);
		DatabaseTools.UpdateData(source, Params.ROUND_RANK, ref _currentRoundRank);
		DatabaseTools.UpdateData(source, Params.TOTAL_RANK, ref _activityRank);
		DatabaseTools.UpdateData(source, Params.STRONGHOLD_LEVEL, ref _strongholdLevel);
		DatabaseTools.UpdateData(source, Params.OPEN_RANKING, ref _isOpenRanking);

		ArrayList scores = source[Params.TARGET_SCORES] as ArrayList;
		if (scores != null)
		{
			_targetScores.Clear();
			for (int i = 0; i < scores.Count; i++)
			{
				long score = 0;
				DatabaseTools.UpdateData(scores[i], ref score);
				AddList(_targetScores, score);
			}
		}
		if (source[Params.REWARDS] is ArrayList)
			DecodeItems(source[Params.REWARDS] as ArrayList, _currentItems, _currentRewardItems);
		if (source[Params.TOP_ONE_REWARDS] is ArrayList)
			DecodeItems(source[Params.TOP_ONE_REWARDS] as ArrayList, _topOneItems, _topOneRewardItems);
	}

	/// <summary>
	/// Each entry is a Hashtable with an item id and a count; the ids keep the server's order.
	/// </summary>
	void DecodeItems(ArrayList list, List<long> items, Dictionary<long, long> values)
	{
		items.Clear();
		values.Clear();
		for (int i = 0; i < list.Count; i++)
		{
			Hashtable entry = list[i] as Hashtable;
			if (entry == null)
				continue;
			long itemId = 0;
			long value = 0;
			DatabaseTools.UpdateData(entry, Params.ITEM_ID, ref itemId);
			DatabaseTools.UpdateData(entry, Params.VALUE, ref value);
			AddDict(values, itemId, value);
			if (values.ContainsKey(itemId))
				AddList(items, itemId);
		}
	}

	public RoundData CurrentRound
	{
		get { return _currentRound; }
	}

	public int TotalRounds
	{
		get { return _totalRounds; }
	}

	public long CurrentRoundScore
	{
		get { return _currentRoundScore; }
	}

	public int CurrentRoundRank
	{
		get { return _currentRoundRank; }
	}

	public int ActivityRank
	{
		get { return _activityRank; }
	}

	/// <summary>
	/// The stronghold level the server fixed for this event; the step rewards are looked up by it.
	/// </summary>
	public int StrongholdLevel
	{
		get { return _strongholdLevel; }
	}

	public bool IsOpenRanking
	{
		get { return _isOpenRanking; }
	}

	public List<long> CurrentRoundTargetScores
	{
		get { return _targetScores; }
	}

	public List<long> CurrentItems
	{
		get { return _currentItems; }
	}

	public Dictionary<long, long> CurrentRoundRewardItems
	{
		get { return _currentRewardItems; }
	}

	public List<long> TotalRankTopOneItems
	{
		get { return _topOneItems; }
	}

	public Dictionary<long, long> TotalRankTopOneRewardItems
	{
		get { return _topOneRewardItems; }
	}

	public List<long> GetRankTopOneItems()
	{
		return _topOneItems;
	}

	public Dictionary<long, long> GetRankTopOneRewardItems()
	{
		return _topOneRewardItems;
	}

	/// <summary>
	/// The ways to score in the current round, as the requirement table describes them.
	/// </summary>
	public List<string> GetRequirementDesc()
	{
		return ConfigManager.inst.DB_ActivityRequirement.GetCurrentRequirementInfo(_currentRound.configId).ConvertAll(x => x.Description);
	}

	/// <summary>
	/// The round score as a share of the highest score target, at most 1.
	/// </summary>
	public float ProgressValue
	{
		get
		{
			if (_targetScores.Count == 0)
				return 0f;
			long max = _targetScores[_targetScores.Count - 1];
			return _currentRoundScore >= max ? 1f : (float)_currentRoundScore / max;
		}
	}
}
