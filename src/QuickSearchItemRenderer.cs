using UnityEngine;

/// <summary>
/// A row of the nearby search: the target's level and coordinates; its button closes the popups
/// and moves the world map to the target.
/// </summary>
public class QuickSearchItemRenderer : MonoBehaviour
{
    public UILabel m_Level;
    public UILabel m_Location;

    private QuickSearchResultDB m_Data;

    /// <summary>
    /// category is the popup's tab (0 monsters, 1 battle targets); both show the same way.
    /// </summary>
    public void SetData(int category, QuickSearchResultDB data)
    {
        m_Data = data;
        m_Level.text = Utils.XLAT("id_lv") + " " + data.resource_level;
        m_Location.text = "K: " + data.location.K + " X: " + data.location.X + " Y: " + data.location.Y;
    }

    public void OnGoButtonPressed()
    {
        UI.UIManager.inst.CloseAllPopup();
        PVPSystem.Instance.Map.GotoLocation(m_Data.location, false);
    }
}
