using UnityEngine;

/// <summary>
/// The ring of action buttons shown around the tile the player touched on the kingdom map. Para
/// holds the tile it was opened for (Open, from the tile's view); the buttons fit the tile and run
/// the map controller's action on the selected tile.
/// </summary>
public class KingdomTouchCircle : MonoBehaviour
{
	private const string PREFAB_PATH = "Prefab/Kingdom/KingdomTouchCircle";

	public class Parameter
	{
		public TileData tData;
	}

	/// <summary>The circle placed in the kingdom scene; null while none is loaded.</summary>
	public static KingdomTouchCircle Instance { get; private set; }

	public Parameter Para;

	public UILabel title;
	public GameObject infoButton;
	public GameObject attackButton;
	public GameObject scoutButton;
	public GameObject gatherButton;
	public GameObject encampButton;
	public GameObject teleportButton;
	public GameObject recallButton;
	public GameObject attackMonsterButton;
	public GameObject viewEncampButton;
	public GameObject kingdomTeleportButton;
	public GameObject beginnerTeleportButton;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Selects the tile on the map and shows the circle for it, loading the circle the first time.
	/// </summary>
	public static void Open(TileData tile)
	{
		if (tile == null || PVPSystem.Instance == null)
			return;
		if (Instance == null)
			Object.Instantiate(Resources.Load<GameObject>(PREFAB_PATH), UI.UIManager.inst.transform);
		PVPSystem.Instance.Map.SelectedTile = tile;
		Instance.Para = new Parameter { tData = tile };
		Instance.gameObject.SetActive(true);
		Instance.UpdateButtons();
	}

	private void UpdateButtons()
	{
		TileData tile = Para.tData;
		DB.MarchData march = DB.DBManager.inst.DB_March.Get(tile.MarchID);
		bool ownMarch = march != null && march.ownerUid == PlayerData.inst.uid;
		bool other = tile.OwnerID != 0 && tile.OwnerID != PlayerData.inst.uid;
		bool resource = tile.TileType >= TileType.Resource1 && tile.TileType <= TileType.Resource4;
		// Bare ground of another kingdom is reached by a kingdom teleport, or by the beginner's one
		// while the player holds its item.
		bool otherKingdom = tile.TileType == TileType.Terrain && tile.Location.K != PlayerData.inst.userData.current_world_id;
		title.text = string.Format("X:{0} Y:{1}", tile.Location.X, tile.Location.Y);
		infoButton.SetActive(true);
		attackButton.SetActive(other && (tile.TileType == TileType.City || tile.TileType == TileType.Camp || resource));
		scoutButton.SetActive(other && (tile.TileType == TileType.City || tile.TileType == TileType.Camp || resource));
		gatherButton.SetActive(resource && march == null);
		encampButton.SetActive(tile.TileType == TileType.Terrain);
		teleportButton.SetActive(tile.TileType == TileType.Terrain);
		recallButton.SetActive(ownMarch);
		attackMonsterButton.SetActive(tile.TileType == TileType.Encounter);
		viewEncampButton.SetActive(tile.TileType == TileType.Camp && ownMarch);
		kingdomTeleportButton.SetActive(otherKingdom);
		beginnerTeleportButton.SetActive(otherKingdom && ItemBag.Instance.GetItemCount("item_beginnertele") > 0);
	}

	public void OnInfoClick()
	{
		PVPSystem.Instance.Controller.OnShowTileInfo();
		Close();
	}

	public void OnAttackClick()
	{
		Close();
		PVPSystem.Instance.Controller.AttackCurTile();
	}

	public void OnScoutClick()
	{
		Close();
		PVPSystem.Instance.Controller.ScoutCurTile();
	}

	public void OnGatherClick()
	{
		Close();
		PVPSystem.Instance.Controller.GatherCurTile();
	}

	public void OnEncampClick()
	{
		Close();
		PVPSystem.Instance.Controller.EncampCurTile();
	}

	public void OnTeleportClick()
	{
		Close();
		PVPSystem.Instance.Controller.Teleport2CurTile();
	}

	public void OnAttackMonsterClick()
	{
		Coordinate target = Para.tData.Location;
		Close();
		PVPSystem.Instance.Controller.AttackMonster(target);
	}

	public void OnRecallClick()
	{
		Close();
		PVPSystem.Instance.Controller.RecallFromCurTile();
	}

	public void OnViewEncampClick()
	{
		Close();
		PVPSystem.Instance.Controller.ViewMyEncamp();
	}

	public void OnKingdomTeleportClick()
	{
		Close();
		PVPSystem.Instance.Controller.KingdomTeleport();
	}

	public void OnBeginnerTeleportClick()
	{
		Close();
		PVPSystem.Instance.Controller.BeginnerTeleport();
	}

	public void Close()
	{
		Para = null;
		gameObject.SetActive(false);
	}
}
