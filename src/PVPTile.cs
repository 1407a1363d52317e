using UnityEngine;

/// <summary>
/// The view of one world map tile. TileAsset is the model shown on it; it stays null until the
/// model has been loaded. Data is the tile shown, set by the map when it places the view.
/// </summary>
public class PVPTile : MonoBehaviour
{
    public GameObject TileAsset;

    public TileData Data;

    private TileMagic m_Magic;

    /// <summary>
    /// Redraws the banners of the tile from its data.
    /// </summary>
    public void UpdateUI()
    {
        if (Data == null)
            return;
        foreach (SpriteBanner banner in GetComponentsInChildren<SpriteBanner>(true))
            banner.UpdateUI(Data);
    }

    /// <summary>
    /// A touch on the tile opens the action circle for it.
    /// </summary>
    private void OnClick()
    {
        KingdomTouchCircle.Open(Data);
    }

    /// <summary>
    /// Brings the spell effects on the tile in step with its alliance magic.
    /// </summary>
    public void UpdateVFX()
    {
        if (Data == null)
            return;
        if (m_Magic == null)
            m_Magic = new TileMagic(Data);
        m_Magic.UpdateVFX(transform);
    }
}
