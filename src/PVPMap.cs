using UnityEngine;

/// <summary>
/// The world map view. Tiles are laid out in staggered rows: odd rows are shifted half a tile to
/// the right and each row is half a tile below the one before. Each loaded tile, bare ground too,
/// has its view (PVPTile), named Tile_X_Y after its place: Fortress holds those of the alliance
/// buildings, Resources those of the others (cities, camps, resources, monsters, ground...).
/// </summary>
public partial class PVPMap : MonoBehaviour
{
    /// <summary>
    /// Size of one tile in world units.
    /// </summary>
    public float tileWidth = 2.56f;
    public float tileHeight = 1.28f;

    public Transform Resources;

    /// <summary>
    /// Holds the alliance fortress models on the map.
    /// </summary>
    public Transform Fortress;

    /// <summary>
    /// The tile the player picked on the map last; null before the first pick.
    /// </summary>
    public TileData SelectedTile;

    /// <summary>
    /// The tile the view was last sent to.
    /// </summary>
    public Coordinate CurrentLocation { get; private set; }

    /// <summary>
    /// A tile to show once the game is on the world map, set by whoever switches to it; the map
    /// goes there on its next frame in world map mode and forgets it.
    /// </summary>
    public static Coordinate? PendingGotoRequest;

    /// <summary>
    /// The tile under the centre of the view, taken every frame while the map is on view.
    /// ForceUpdate makes the next frame take it again even if it did not change, and load its
    /// block.
    /// </summary>
    public Coordinate CurrentKXY;
    public bool ForceUpdate;

    // Set by Setup (PVPMap.Teleport.cs).
    private DynamicMapData m_MapData;

    private void UpdateCurrentKXY()
    {
        if (m_MapData == null || !UI.UIManager.inst.tileCamera.gameObject.activeInHierarchy)
            return;
        Vector3 center = UI.UIManager.inst.tileCamera.transform.position;
        Coordinate kxy = m_MapData.ConvertWorldCoordinateToKXY(m_MapData.ConvertWorldPositionToWorldCoordinate(center));
        if (ForceUpdate || !kxy.Equals(CurrentKXY))
        {
            // The tiles come by blocks: a block of its own under the camera loads them again.
            bool newBlock = ForceUpdate || kxy.K != CurrentKXY.K
                || kxy.X / PVPMapData.BLOCK_SIZE != CurrentKXY.X / PVPMapData.BLOCK_SIZE
                || kxy.Y / PVPMapData.BLOCK_SIZE != CurrentKXY.Y / PVPMapData.BLOCK_SIZE;
            ForceUpdate = false;
            CurrentKXY = kxy;
            if (newBlock)
                Utils.RefreshBlock(kxy);
        }
    }

    private void Update()
    {
        UpdateCurrentKXY();
        if (PendingGotoRequest.HasValue && GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode)
        {
            Coordinate target = PendingGotoRequest.Value;
            PendingGotoRequest = null;
            GotoLocation(target);
        }
    }

    private void Awake()
    {
        Resources = new GameObject("Resources").transform;
        Resources.parent = transform;
        Resources.localPosition = Vector3.zero;
        Fortress = new GameObject("Fortress").transform;
        Fortress.parent = transform;
        Fortress.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Hands the view of a tile's place from what was known of it (old) to the tile now there: a
    /// tile keeps the view or gets one, and none (the tile was unloaded) loses it.
    /// </summary>
    public void UpdateTileView(TileData old, TileData tile)
    {
        PVPTile view = old != null ? old.TileView : null;
        if (old != null)
            old.TileView = null;
        if (tile == null)
        {
            if (view != null)
                Destroy(view.gameObject);
            return;
        }
        if (view == null)
            view = new GameObject(string.Format("Tile_{0}_{1}", tile.Location.X, tile.Location.Y)).AddComponent<PVPTile>();
        view.transform.SetParent(IsAllianceBuilding(tile.TileType) ? Fortress : Resources, false);
        view.transform.localPosition = tile.Position;
        view.Data = tile;
        tile.TileView = view;
        view.UpdateUI();
    }

    private static bool IsAllianceBuilding(TileType type)
    {
        return type == TileType.AllianceFortress || type == TileType.AllianceWarehouse || type == TileType.AllianceSuperMine
            || type == TileType.AlliancePortal || type == TileType.AllianceHospital || type == TileType.AllianceTemple
            || type == TileType.AllianceValhalla;
    }

    public Vector3 TilePosition(Coordinate location)
    {
        float x = (location.X + ((location.Y & 1) == 1 ? 0.5f : 0f)) * tileWidth;
        float y = -location.Y * tileHeight * 0.5f;
        return new Vector3(x, y, 0f);
    }

    /// <summary>
    /// Moves the tile camera so that the world point shows where the focus widget sits on
    /// screen, e.g. inside the frame of a dialog that describes the tile. With a duration the
    /// camera glides there over that time.
    /// </summary>
    public void FocusTile(Vector3 worldPosition, UIWidget focus, float duration = 0.5f)
    {
        Camera uiCamera = UI.UIManager.inst.ui2DCamera;
        Camera tileCamera = UI.UIManager.inst.tileCamera.GetComponent<Camera>();
        Vector3 focusScreen = uiCamera.WorldToScreenPoint(focus.transform.position);
        // The tile camera looks straight down the map, so a screen offset from its centre is the
        // same offset in map units, scaled by the camera's view height.
        float unitsPerPixel = 2f * tileCamera.orthographicSize / Screen.height;
        Vector3 target = worldPosition;
        target.x -= (focusScreen.x - Screen.width * 0.5f) * unitsPerPixel;
        target.y -= (focusScreen.y - Screen.height * 0.5f) * unitsPerPixel;
        target.z = tileCamera.transform.position.z;
        if (duration > 0f)
            TweenPosition.Begin(tileCamera.gameObject, duration, target, true);
        else
            tileCamera.transform.position = target;
    }

    /// <summary>
    /// Centres the tile camera on the tile. With smooth the camera glides there over a short time
    /// instead of jumping.
    /// </summary>
    public void GotoLocation(Coordinate location, bool smooth = false)
    {
        CurrentLocation = location;
        Transform cameraTransform = UI.UIManager.inst.tileCamera.transform;
        Vector3 target = transform.TransformPoint(TilePosition(location));
        target.z = cameraTransform.position.z;
        if (smooth)
            TweenPosition.Begin(cameraTransform.gameObject, 0.5f, target, true);
        else
            cameraTransform.position = target;
    }

    /// <summary>
    /// Whether the player is in a kingdom other than their own.
    /// </summary>
    public bool IsForeigner()
    {
        return PlayerData.inst.userData.IsForeigner;
    }

    /// <summary>
    /// Whether the location lies in the shared land (the pit world the player is in), where
    /// players from every kingdom may act.
    /// </summary>
    public static bool InHeitudi(Coordinate location)
    {
        return MapUtils.IsPitWorld(location.K);
    }
}
