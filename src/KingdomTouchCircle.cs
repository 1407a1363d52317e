/*
 * Open sets Para, selects the tile on the map and works out every button from the tile's type and
 * owner, the player's alliance and the marches stationed there. A click hides the circle and calls
 * PVPSystem's controller. The circle is loaded from Resources once and afterwards only hidden and
 * shown again, so Instance stays set between uses. Close clears Para, so a handler that needs the
 * tile must read it before calling Close.
 */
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

	/// <summary>
	/// Set by Open and cleared by Close, so it is null whenever the circle is hidden.
	/// </summary>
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
	public GameObject rallyButton;
	public GameObject reinforceButton;
	public GameObject addTroopButton;
	public GameObject recallTroopButton;
	public GameObject occupyButton;
	public GameObject digButton;
	public GameObject digInfoButton;
	public GameObject rallyBossButton;
	public GameObject recallEncampButton;
	public GameObject warAddTroopButton;
	public GameObject warRobOreButton;
	public GameObject warRallyOreButton;
	public GameObject inviteTeleportButton;
	public GameObject kingdomTeleportBackButton;

	private void Awake()
	{
		// Instantiate runs Awake at once on an active prefab, which is what lets Open use Instance
		// on the line right after loading it.
		Instance = this;
	}

	private void OnDestroy()
	{
		// Only the registered circle clears Instance, so destroying an older copy leaves a newer
		// one in place.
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
		// The handlers' controller calls take no tile argument; Close clears Para but leaves this
		// selection on the map.
		PVPSystem.Instance.Map.SelectedTile = tile;
		Instance.Para = new Parameter { tData = tile };
		Instance.gameObject.SetActive(true);
		Instance.UpdateButtons();
	}

	private void UpdateButtons()
	{
		TileData tile = Para.tData;
		// The march on the tile, of whichever player; null when there is none, which is also what
		// allows gathering on a resource.
		DB.MarchData march = DB.DBManager.inst.DB_March.Get(tile.MarchID);
		bool ownMarch = march != null && march.ownerUid == PlayerData.inst.uid;
		// False for an unowned tile (OwnerID 0) and for the player's own, so attacking or scouting
		// a city, camp or resource needs another player's tile.
		bool other = tile.OwnerID != 0 && tile.OwnerID != PlayerData.inst.uid;
		// Relies on Resource1 to Resource4 being consecutive in TileType.
		bool resource = tile.TileType >= TileType.Resource1 && tile.TileType <= TileType.Resource4;
		// Bare ground of another kingdom is reached by a kingdom teleport, or by the beginner's one
		// while the player holds its item.
		bool otherKingdom = tile.TileType == TileType.Terrain && tile.Location.K != PlayerData.inst.userData.current_world_id;
		// 0 when the player has no alliance; every alliance test below also requires it to be
		// non-zero.
		long alliance = PlayerData.inst.allianceId;
		bool city = tile.TileType == TileType.City && other;
		bool allyCity = city && alliance != 0 && tile.AllianceID == alliance;
		// Alliance buildings are the types AddTroopAction knows, minus the wonder and its tower;
		// calling it needs PVPSystem.Instance, which Open has checked.
		bool building = AddTroopAction(tile.TileType) != null && !IsWonder(tile.TileType);
		// A building is the alliance's own or another's; a wonder or tower is held by the marches
		// stationed there, the alliance's (or nobody's) or another's.
		System.Collections.Generic.Dictionary<long, long> holders = tile.WonderData != null ? tile.WonderData.Troops : (tile.WonderTowerData != null ? tile.WonderTowerData.Troops : null);
		// With holders {player's uid: n} and no alliance, HeldBy still finds the player's own uid,
		// so ours is true; empty holders make both ours and theirs false, which leaves a wonder
		// free to occupy.
		bool ours = building ? alliance != 0 && tile.BuildingAllianceID == alliance : holders != null && HeldBy(holders, alliance);
		// Any alliance building not owned by the player's alliance counts as theirs, even when the
		// player has no alliance.
		bool theirs = building ? !ours : holders != null && holders.Count > 0 && !ours;
		bool fort = tile.TileType == TileType.AllianceFortress || tile.TileType == TileType.AllianceTemple;
		// Read only when the circle opens, so the war buttons do not follow a change of war state
		// while it stays open.
		bool war = ActivityManager.Intance.allianceWar.GetAllianceWarState() == AllianceWarActivityData.AllianceWarState.Opened;
		title.text = string.Format("X:{0} Y:{1}", tile.Location.X, tile.Location.Y);
		infoButton.SetActive(true);
		// Enemy city: other and city are true and allyCity is false, so attack, scout and rally
		// show and reinforce stays hidden.
		attackButton.SetActive(other && (tile.TileType == TileType.City || tile.TileType == TileType.Camp || resource || tile.TileType == TileType.Digsite)
			|| theirs && (fort || IsWonder(tile.TileType)));
		scoutButton.SetActive(other && (tile.TileType == TileType.City || tile.TileType == TileType.Camp || resource));
		gatherButton.SetActive(resource && march == null);
		encampButton.SetActive(tile.TileType == TileType.Terrain && !otherKingdom);
		teleportButton.SetActive(tile.TileType == TileType.Terrain && !otherKingdom);
		// A camp's own march is recalled with recallEncampButton and a building's with
		// recallTroopButton, so this button leaves both out.
		recallButton.SetActive(ownMarch && tile.TileType != TileType.Camp && !building);
		attackMonsterButton.SetActive(tile.TileType == TileType.Encounter);
		viewEncampButton.SetActive(tile.TileType == TileType.Camp && ownMarch);
		recallEncampButton.SetActive(tile.TileType == TileType.Camp && ownMarch);
		kingdomTeleportButton.SetActive(otherKingdom);
		beginnerTeleportButton.SetActive(otherKingdom && ItemBag.Instance.GetItemCount("item_beginnertele") > 0);
		rallyButton.SetActive(city && !allyCity || theirs && (fort || IsWonder(tile.TileType)));
		reinforceButton.SetActive(allyCity || ours);
		addTroopButton.SetActive(ours);
		// For a wonder or tower the test is the player's own uid among the holders, whatever the
		// alliance.
		recallTroopButton.SetActive(building ? ownMarch : holders != null && holders.ContainsKey(PlayerData.inst.uid));
		// An unheld wonder, or one the player's side holds, can be occupied; a tower never shows
		// this button.
		occupyButton.SetActive(tile.TileType == TileType.Wonder && !theirs);
		digButton.SetActive(tile.TileType == TileType.Digsite && tile.OwnerID == 0);
		digInfoButton.SetActive(tile.TileType == TileType.Digsite);
		rallyBossButton.SetActive(tile.TileType == TileType.AlliancePortal && ours && AllianceBuildUtils.isAllianceBossSummoned());
		warAddTroopButton.SetActive(war && fort && ours);
		warRobOreButton.SetActive(war && fort && theirs);
		warRallyOreButton.SetActive(war && fort && theirs);
		// A player whose city stands in another kingdom goes back by a tile of the home kingdom.
		kingdomTeleportBackButton.SetActive(tile.TileType == TileType.Terrain && PlayerData.inst.userData.IsForeigner && tile.Location.K == PlayerData.inst.userData.world_id);
		inviteTeleportButton.SetActive(tile.TileType == TileType.City && tile.OwnerID == PlayerData.inst.uid && alliance != 0);
	}

	private static bool IsWonder(TileType type)
	{
		return type == TileType.Wonder || type == TileType.WonderTower;
	}

	/// <summary>Whether a march of the alliance's members (the player's own too) is stationed there.</summary>
	private static bool HeldBy(System.Collections.Generic.Dictionary<long, long> holders, long alliance)
	{
		// Returns at the first match; a holder whose user row is not loaded counts only when it is
		// the player.
		foreach (long uid in holders.Keys)
		{
			DB.UserData user = DB.DBManager.inst.DB_User.Get(uid);
			if (uid == PlayerData.inst.uid || alliance != 0 && user != null && user.allianceId == alliance)
				return true;
		}
		return false;
	}

	/// <summary>The map controller's add-troop action for a wonder, tower or alliance building; null for other tiles.</summary>
	private static System.Action AddTroopAction(TileType type)
	{
		// UpdateButtons also uses this switch to decide what counts as an alliance building, so
		// adding a type here changes which buttons show.
		PVPController controller = PVPSystem.Instance.Controller;
		switch (type)
		{
			case TileType.Wonder: return controller.AddWonderTroop;
			case TileType.WonderTower: return controller.AddWonderTowerTroop;
			case TileType.AllianceFortress: return () => controller.AddAllianceFortressTroop();
			case TileType.AllianceTemple: return () => controller.AddAllianceTempleTroop();
			case TileType.AllianceHospital: return controller.AddAllianceHospitalTroop;
			case TileType.AlliancePortal: return controller.AddAlliancePortalTroop;
			case TileType.AllianceWarehouse: return controller.AddAllianceWareHouseTroop;
			case TileType.AllianceSuperMine: return controller.AddAllianceSuperMineTroop;
			case TileType.AllianceValhalla: return controller.AddAllianceValhallaTroop;
		}
		return null;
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
		// Read before Close, which sets Para to null.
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

	public void OnRallyClick()
	{
		Close();
		PVPSystem.Instance.Controller.RallyCurTile();
	}

	public void OnReinforceClick()
	{
		Close();
		PVPSystem.Instance.Controller.ReinforceCurTile();
	}

	public void OnAddTroopClick()
	{
		// Chosen from the tile type while Para is still set.
		System.Action addTroop = AddTroopAction(Para.tData.TileType);
		Close();
		addTroop();
	}

	public void OnRecallTroopClick()
	{
		Close();
		PVPSystem.Instance.Controller.RecallFromCurFortress();
	}

	public void OnOccupyClick()
	{
		Close();
		PVPSystem.Instance.Controller.OccupyWonder();
	}

	public void OnDigClick()
	{
		Close();
		PVPSystem.Instance.Controller.DigCurTile();
	}

	public void OnDigInfoClick()
	{
		Close();
		PVPSystem.Instance.Controller.OnDigsiteInfo();
	}

	public void OnRallyBossClick()
	{
		Close();
		PVPSystem.Instance.Controller.RallyToAllianceBoss();
	}

	public void OnRecallEncampClick()
	{
		Close();
		PVPSystem.Instance.Controller.RecallMyEncamp();
	}

	public void OnWarAddTroopClick()
	{
		// Decided before Close clears Para; the war buttons show only on a fortress or temple, so
		// every tile other than a temple takes the fortress call.
		bool temple = Para.tData.TileType == TileType.AllianceTemple;
		Close();
		if (temple)
			PVPSystem.Instance.Controller.AddAcAllianceTempleTroop();
		else
			PVPSystem.Instance.Controller.AddAcAllianceFortressTroop();
	}

	public void OnWarRobOreClick()
	{
		Close();
		PVPSystem.Instance.Controller.RobAllianceWarOre();
	}

	public void OnWarRallyOreClick()
	{
		Close();
		PVPSystem.Instance.Controller.RobRallyAllianceWarOre();
	}

	public void OnInviteTeleportClick()
	{
		Close();
		PVPSystem.Instance.Controller.OnInviteTeleport();
	}

	public void OnKingdomTeleportBackClick()
	{
		Close();
		PVPSystem.Instance.Controller.KingdomTeleportBack();
	}

	public void Close()
	{
		// The object is only deactivated, not destroyed, so Instance survives and the next Open
		// reuses it.
		Para = null;
		gameObject.SetActive(false);
	}
}
