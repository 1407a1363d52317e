using UnityEngine;

/// <summary>
/// The camera over the kingdom mini map. The mini map draws the whole kingdom, KINGDOM_WIDTH by
/// KINGDOM_HEIGHT tiles, as a mapWidth by mapHeight picture centred on this camera's parent, with
/// tile (0, 0) at the top left.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MiniMapCamera : MonoBehaviour
{
    public const int KINGDOM_WIDTH = 1280;
    public const int KINGDOM_HEIGHT = 2560;

    public float mapWidth = 12.8f;
    public float mapHeight = 12.8f;

    /// <summary>
    /// The camera's local position that shows tile (x, y) in the middle of the view, moved just
    /// enough that the view does not run over the map's edge.
    /// </summary>
    public Vector3 GetAjustedPos(int x, int y)
    {
        float px = (x / (float)KINGDOM_WIDTH - 0.5f) * mapWidth;
        float py = (0.5f - y / (float)KINGDOM_HEIGHT) * mapHeight;

        Camera view = GetComponent<Camera>();
        float halfHeight = view.orthographicSize;
        float halfWidth = halfHeight * Screen.width / Screen.height;
        px = Mathf.Clamp(px, Mathf.Min(0f, -mapWidth * 0.5f + halfWidth), Mathf.Max(0f, mapWidth * 0.5f - halfWidth));
        py = Mathf.Clamp(py, Mathf.Min(0f, -mapHeight * 0.5f + halfHeight), Mathf.Max(0f, mapHeight * 0.5f - halfHeight));
        return new Vector3(px, py, transform.localPosition.z);
    }
}
