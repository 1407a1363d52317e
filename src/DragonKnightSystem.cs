using DB;

/// <summary>
/// The dragon knight dungeon run the player is in: the entry popup hands it the run's dungeon
/// record before the game switches to the dragon knight mode, and the dungeon screens ask it
/// whether the run is set up.
/// </summary>
public class DragonKnightSystem
{
	private const string BATTLE_SCENE_PATH = "Prefab/DragonKnight/DragonKnightController";

	private static DragonKnightSystem _instance;

	public static DragonKnightSystem Instance
	{
		get
		{
			if (_instance == null)
				_instance = new DragonKnightSystem();
			return _instance;
		}
	}

	/// <summary>
	/// The record of the current run; null before a run is entered.
	/// </summary>
	private DragonKnightDungeonData _dungeonData;

	/// <summary>
	/// True once a run's dungeon record has been handed over.
	/// </summary>
	public bool IsReady
	{
		get { return _dungeonData != null; }
	}

	private RoomManager _roomManager = new RoomManager();

	/// <summary>The rooms of the current run; each run entered starts with a new one.</summary>
	public RoomManager RoomManager
	{
		get { return _roomManager; }
	}

	/// <summary>
	/// The battle scene's controller while the scene is loaded (it hands itself over); null
	/// otherwise.
	/// </summary>
	public DragonKnightController Controller { get; set; }

	/// <summary>
	/// Takes the run's record and, for a run, puts up the battle scene when none stands (its
	/// controller hands itself over as it wakes).
	/// </summary>
	public void SetData(DragonKnightDungeonData dungeonData)
	{
		_dungeonData = dungeonData;
		_roomManager = new RoomManager();
		if (dungeonData != null && Controller == null)
		{
			UnityEngine.Object.Instantiate(AssetManager.Instance.HandyLoad(BATTLE_SCENE_PATH, null));
		}
	}
}
