using UnityEngine;

/// <summary>
/// The world map view. Tiles are laid out in staggered rows: odd rows are shifted half a tile to
/// the right and each row is half a tile below the one before. Resources holds the objects placed
/// on resource tiles.
/// </summary>
public class PVPMap : MonoBehaviour
{
    /// <summary>
    /// Size of one tile in world units.
    /// </summary>
    public float tileWidth = 2.56f;
    public float tileHeight = 1.28f;

    public Transform Resources;

    /// <summary>
    /// The tile the view was last sent to.
    /// </summary>
    public Coordinate CurrentLocation { get; private set; }

    private void Awake()
    {
        Resources = new GameObject("Resources").transform;
        Resources.parent = transform;
        Resources.localPosition = Vector3.zero;
    }

    public Vector3 TilePosition(Coordinate location)
    {
        float x = (location.X + ((location.Y & 1) == 1 ? 0.5f : 0f)) * tileWidth;
        float y = -location.Y * tileHeight * 0.5f;
        return new Vector3(x, y, 0f);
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
}
