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
    public PVPController Controller { get; private set; }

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
        Controller = gameObject.AddComponent<PVPController>();
        Controller.Map = Map;
        Controller.Setup(mapData);
    }
}
