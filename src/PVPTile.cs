using UnityEngine;

/// <summary>
/// The view of one world map tile. TileAsset is the model shown on it; it stays null until the
/// model has been loaded.
/// </summary>
public class PVPTile : MonoBehaviour
{
    public GameObject TileAsset;
}
