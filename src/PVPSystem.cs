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
