using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The game's start object, held by the first scene. It starts the loading states and, when they
/// end, the game mode; it restarts the loading when asked.
/// </summary>
public class GameEngine : MonoBehaviour
{
	public enum LoadMode
	{
		Normal,
		Lite,
		Deep
	}

	public enum GameMode
	{
		LoadingMode,
		CityMode,
		PVPMode,
		DragonKnight,
		MerlinTowerMode,
		PitMode
	}

	public static GameEngine Instance { get; private set; }

	/// <summary>How the next load runs; a Normal load becomes Deep until user data was loaded once.</summary>
	public static LoadMode ReloadMode = LoadMode.Normal;

	/// <summary>How many times the loading has started, the first one included.</summary>
	public static int GameLoopCount { get; private set; }

	public int TileLayer = 8;
	public int TutorialLayer = 9;
	public int PVPUILayer = 10;
	public int BuildingMoveLayer = 11;

	/// <summary>World units per map tile.</summary>
	public float tileMapScale = 0.01f;
	public bool ChatEnabled = true;

	/// <summary>The splash bar's value, shared by the loading states.</summary>
	public float iTweenValue;

	/// <summary>Set by the first of the opening film and the loading to end; the second starts the game.</summary>
	public bool canStartGame;

	private GameMode _currentGameMode = GameMode.LoadingMode;

	/// <summary>
	/// The mode the game is in. Going back to the city shows it and lifts the cloud cover the
	/// switch was made behind; entering another mode (the world map, a dragon knight dungeon) hides
	/// the city, and the caller sets that mode's system up (the world map's, which the pit's mode
	/// shows too with the HUD's pit part, is set up and shown here, and hidden on leaving it).
	/// </summary>
	public GameMode CurrentGameMode
	{
		get { return _currentGameMode; }
		set
		{
			GameMode previous = _currentGameMode;
			_currentGameMode = value;
			if (value == previous)
			{
				return;
			}
			Debug.Log("GameEngine: game mode " + value);
			if (value == GameMode.CityMode && previous != GameMode.LoadingMode)
			{
				CitadelSystem.inst.Show();
				if (UI.UIManager.inst.Cloud.gameObject.activeSelf)
				{
					UI.UIManager.inst.Cloud.PokeCloud(null);
				}
			}
			else if (value != GameMode.LoadingMode && value != GameMode.CityMode)
			{
				CitadelSystem.inst.ForceHide();
			}
			// The world map shows (at the player's city) while the game is in its mode; it is set
			// up the first time. Its tiles are on screen only then.
			if (OnWorldMap(value) && !OnWorldMap(previous))
			{
				if (PVPSystem.Instance.Controller == null)
				{
					PVPMapData.Initialize();
					PVPSystem.Instance.Setup(PVPMapData.MapData);
				}
				PVPSystem.Instance.Map.gameObject.SetActive(true);
				PVPSystem.Instance.Controller.Show(true);
			}
			else if (OnWorldMap(previous) && !OnWorldMap(value) && PVPSystem.Instance.Controller != null)
			{
				PVPSystem.Instance.Controller.Hide();
				PVPSystem.Instance.Map.gameObject.SetActive(false);
			}
			if (OnWorldMap(value))
			{
				UI.UIManager.inst.publicHUD.SwitchToPart(value == GameMode.PitMode ? GAME_LOCATION.PIT : GAME_LOCATION.KINGDOM);
			}
		}
	}

	private static bool OnWorldMap(GameMode mode)
	{
		return mode == GameMode.PVPMode || mode == GameMode.PitMode;
	}

	/// <summary>Raised when a game mode has been entered.</summary>
	public event Action OnGameModeReady;

	public static bool IsAvailable
	{
		get { return Instance != null; }
	}

	/// <summary>True once the application is quitting.</summary>
	public static bool IsShuttingDown { get; private set; }

	public readonly Events events = new Events();

	public March.MarchSystem marchSystem = new March.MarchSystem();

	private readonly ChatManager _chatManager = new ChatManager();
	private bool _isReady;
	private bool _restartMarked;
	private int _escapeLocks;

	public ChatManager ChatManager
	{
		get { return _chatManager; }
	}

	public PlayerData PlayerData
	{
		get { return PlayerData.inst; }
	}

	public static bool IsReady()
	{
		return Instance != null && Instance._isReady;
	}

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		PushManager.inst.OnKickedOutCallback += OnKickedOut;
		PushManager.inst.ConsistentErrorCallback += OnPushConsistentError;
	}

	/// <summary>Another device took the account's push connection: the player restarts or quits.</summary>
	private void OnKickedOut()
	{
		NetWorkDetector.Instance.RestartOrQuitGame(ScriptLocalization.Get("network_error_description", true), ScriptLocalization.Get("network_error_title", true));
	}

	/// <summary>
	/// The push server keeps refusing the token once the game runs: the player restarts or quits, as
	/// the loading offers when it meets the same refusal (ConnectRTMState).
	/// </summary>
	private void OnPushConsistentError()
	{
		if (_isReady)
		{
			NetWorkDetector.Instance.RestartOrQuitGame(ScriptLocalization.Get("data_error_initialization3_description", true), ScriptLocalization.Get("data_error_title", true));
		}
	}

	/// <summary>
	/// Going to the background schedules the local notifications from the game's state and the
	/// reminders to come back; coming back clears them and follows the notification the app was
	/// opened from.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (!_isReady)
		{
			return;
		}
		if (paused)
		{
			NotificationManager.Instance.Start();
			NotificationManager.Instance.SendReturnBackNotification();
		}
		else
		{
			NotificationManager.Instance.Initialize();
			NotificationManager.Instance.CheckNotificationData();
		}
	}

	private void Start()
	{
		StartLoading();
	}

	private void Update()
	{
		if (_restartMarked)
		{
			_restartMarked = false;
			RestartGame();
		}
	}

	private void StartLoading()
	{
		GameLoopCount++;
		_isReady = false;
		canStartGame = false;
		iTweenValue = 0f;
		CurrentGameMode = GameMode.LoadingMode;
		Debug.Log("GameEngine: loading, game loop " + GameLoopCount + ", " + ReloadMode);
		Preloader.inst.Init();
	}

	/// <summary>Called when loading has ended: builds the game and enters the city.</summary>
	public void StartGame()
	{
		ConfigManager.inst.LoadAll();
		PaymentManager.Instance.RefreshProducts();
		UI.UIManager.inst.InitPublicHud();
		CurrentGameMode = GameMode.CityMode;
		CitadelSystem.inst.Show();
		CitadelSystem.inst.Startup();
		_isReady = true;
		// A player in the pit goes back to it.
		if (PlayerData.inst.IsInPit)
		{
			PitExplorePayload.Instance.EnterPitExplore();
		}
		NotificationManager.Instance.Initialize();
		NotificationManager.Instance.CheckNotificationData();
		if (OnGameModeReady != null)
		{
			OnGameModeReady();
		}
	}

	/// <summary>Restarts the loading in the given mode on the next frame.</summary>
	public void MarkRestartGame(LoadMode mode)
	{
		ReloadMode = mode;
		_restartMarked = true;
	}

	public void RestartGame()
	{
		Preloader.inst.ReStart("restart", ReloadMode == LoadMode.Deep);
		StartLoading();
	}

	private void OnApplicationQuit()
	{
		IsShuttingDown = true;
	}

	public void QuitGame()
	{
		Debug.Log("GameEngine: quit");
		Application.Quit();
	}

	/// <summary>While locked, the back key does nothing.</summary>
	public void LockEscape()
	{
		_escapeLocks++;
	}

	public void UnLockEscape()
	{
		if (_escapeLocks > 0)
		{
			_escapeLocks--;
		}
	}
}
