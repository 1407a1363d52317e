using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The world map system: the map view, and once Setup has been given the map data, the controller
/// that carries out the player's actions on it.
/// </summary>
public class PVPSystem : MonoBehaviour
{
    private static PVPSystem _instance;

    public static PVPSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("PVPSystem");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<PVPSystem>();
            }
            return _instance;
        }
    }

    public PVPMap Map;

    /// <summary>
    /// Null until Setup.
    /// </summary>
    public AllianceWarController Controller { get; private set; }

    public PVPMapData MapData { get; private set; }

    /// <summary>
    /// True once the system has map data to act on.
    /// </summary>
    public bool IsReady
    {
        get { return Controller != null && MapData != null; }
    }

    private void Awake()
    {
        GameObject mapObject = new GameObject("PVPMap");
        mapObject.transform.parent = transform;
        Map = mapObject.AddComponent<PVPMap>();
    }

    public void Setup(PVPMapData mapData)
    {
        MapData = mapData;
        Controller = new AllianceWarController(Map);
    }

    /// <summary>
    /// The teleports of the alliance war, between the player's kingdom and the opponent's.
    /// </summary>
    public class AllianceWarController
    {
        private readonly PVPMap _map;

        public AllianceWarController(PVPMap map)
        {
            _map = map;
        }

        /// <summary>
        /// Shows the target and asks to enter the opponent's kingdom there; once the server agrees
        /// the game reloads in the new kingdom.
        /// </summary>
        public void AllianceWarTeleport(Coordinate targetLocation)
        {
            _map.GotoLocation(targetLocation);
            AllianceWarPayload.Instance.Enter(PlayerData.inst.uid, AllianceWarPayload.Instance.CurOppAllianceId,
                targetLocation.X, targetLocation.Y, (ret, data) =>
                {
                    if (ret)
                        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
                });
        }

        /// <summary>
        /// Asks to go back home; once the server agrees the game reloads there.
        /// </summary>
        /// <summary>
        /// True, after a toast, when one of the player's marches (of the alliance war when
        /// isAcMarch), or the rally it belongs to, already goes to the selected alliance building.
        /// </summary>
        public bool HasMarchOrRallyToTargetAlliance(bool isAcMarch = false)
        {
            TileData tile = _map.SelectedTile;
            if (tile == null || !IsAllianceBuilding(tile.TileType))
                return false;
            List<DB.MarchData> marches = DB.DBManager.inst.DB_March.GetMarchListByUserId(PlayerData.inst.uid, isAcMarch);
            for (int i = 0; i < marches.Count; i++)
            {
                DB.MarchData march = marches[i];
                Coordinate target = march.IsReturn ? march.startLocation : march.targetLocation;
                DB.RallyData rally = DB.DBManager.inst.DB_Rally.Get(march.rallyId);
                if (rally != null)
                    target = rally.location;
                if (target.X == tile.Location.X && target.Y == tile.Location.Y)
                {
                    string key = isAcMarch ? "toast_alliance_warfare_building_already_sent" : "toast_alliance_building_already_sent";
                    UIManager.inst.toast.Show(Utils.XLAT(key), null, 2.5f, false);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts a rally at the selected tile unless a march already goes there.
        /// </summary>
        public void RallyCurTile(bool isAcMarch = false)
        {
            if (HasMarchOrRallyToTargetAlliance(isAcMarch))
                return;
            UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter()
            {
                location = _map.SelectedTile.Location,
                marchType = MarchAllocDlg.MarchType.startRally,
                isAcMarch = isAcMarch
            }, true, true, true);
        }

        /// <summary>
        /// Sends troops into the selected alliance building, as many as it still has room for,
        /// when a march slot is free and no march already goes there.
        /// </summary>
        public void ReinforceCurTile(bool isAcMarch = false)
        {
            if (DB.DBManager.inst.DB_March.GetUsedMarchSlotCount(isAcMarch) >= PlayerData.inst.playerCityData.marchSlot)
            {
                GameEngine.Instance.marchSystem.ShowMaxMarchSlotMessage();
                return;
            }
            if (HasMarchOrRallyToTargetAlliance(isAcMarch))
                return;
            TileData tile = _map.SelectedTile;
            MarchAllocDlg.MarchType type;
            switch (tile.TileType)
            {
                case TileType.AllianceFortress:
                    type = MarchAllocDlg.MarchType.fortressReinforce;
                    break;
                case TileType.AllianceTemple:
                    type = MarchAllocDlg.MarchType.templeReinforce;
                    break;
                case TileType.AllianceHospital:
                    type = MarchAllocDlg.MarchType.allianceHospitalAddTroop;
                    break;
                case TileType.AlliancePortal:
                    type = MarchAllocDlg.MarchType.alliancePortalAddTroop;
                    break;
                case TileType.AllianceWarehouse:
                    type = MarchAllocDlg.MarchType.allianceWareHouseAddTroop;
                    break;
                case TileType.AllianceSuperMine:
                    type = MarchAllocDlg.MarchType.allianceSuperMineAddTroop;
                    break;
                case TileType.AllianceValhalla:
                    type = MarchAllocDlg.MarchType.allianceValhallaAddTroop;
                    break;
                default:
                    type = MarchAllocDlg.MarchType.reinforce;
                    break;
            }
            Coordinate location = tile.Location;
            TileType tileType = tile.TileType;
            AllianceBuildUtils.LoadAllianceBuildingMaxTroopCount(location, tileType, isAcMarch, () =>
            {
                long max = AllianceBuildUtils.GetAllianceBuildingMaxTroopCount(location, tileType);
                long current = AllianceBuildUtils.GetAllianceBuildingCurrentTroopCount(location, tileType, isAcMarch);
                UIManager.inst.OpenDlg("MarchAllocDlg", new MarchAllocDlg.Parameter()
                {
                    location = location,
                    desTroopCount = (int)(max == 0 ? -1 : max - current),
                    marchType = type,
                    isAcMarch = isAcMarch
                }, true, true, true);
            });
        }

        private static bool IsAllianceBuilding(TileType tileType)
        {
            return tileType == TileType.AllianceFortress || tileType == TileType.AllianceTemple
                || tileType == TileType.AllianceHospital || tileType == TileType.AlliancePortal
                || tileType == TileType.AllianceSuperMine || tileType == TileType.AllianceWarehouse
                || tileType == TileType.AllianceValhalla;
        }

        public void AllianceWarBackTeleport()
        {
            AllianceWarPayload.Instance.Back((ret, data) =>
            {
                if (ret)
                    GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Lite);
            });
        }
    }
}
