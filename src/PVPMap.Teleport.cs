using System.Collections;
using UnityEngine;

// Goes into src/PVPMap.Teleport.cs together with TeleportHighlight.cs (PVPMap is partial).
public partial class PVPMap
{
    private TeleportHighlight m_TeleportHighlight;

    public void Setup(DynamicMapData mapData)
    {
        m_MapData = mapData;
        ForceUpdate = true;
    }

    public void Shutdown()
    {
        ResetTeleport();
        m_MapData = null;
    }

    /// <summary>
    /// Shows the teleport highlight at location: the player drags it to a free place and confirms
    /// or cancels there. Cancelling returns to the normal mode; after a confirm the highlight stays
    /// until it may be removed (CanDestroy, released when the server answers).
    /// </summary>
    public void EnterTeleportMode(Coordinate location, TeleportMode mode, long allianceBuildingID = 0, object data = null)
    {
        if (m_TeleportHighlight != null)
            Object.Destroy(m_TeleportHighlight.gameObject);
        // The highlight is a world map prefab (Prefab/Kingdom, as the march paths are); nothing
        // registers it with PrefabManagerEx.
        GameObject obj = MapUtils.Instantiate("Prefab/Kingdom/TeleportHighlight");
        obj.transform.SetParent(transform, false);
        m_TeleportHighlight = obj.GetComponent<TeleportHighlight>();
        m_TeleportHighlight.InitCamera(UI.UIManager.inst.tileCamera);
        m_TeleportHighlight.OnCancel = EnterNormalMode;
        TeleportHighlight highlight = m_TeleportHighlight;
        m_TeleportHighlight.OnConfirm = delegate(Coordinate target) { StartCoroutine(LeaveTeleportWhenReleased(highlight)); };
        m_TeleportHighlight.Setup(mode, m_MapData, transform, m_MapData.ConvertTileKXYToWorldCoordinate(location), allianceBuildingID, data);
    }

    private IEnumerator LeaveTeleportWhenReleased(TeleportHighlight highlight)
    {
        yield return new WaitUntil(() => highlight == null || highlight.CanDestroy);
        if (highlight == m_TeleportHighlight)
            EnterNormalMode();
    }

    /// <summary>
    /// Leaves the teleport mode: the highlight goes away unless it is waiting for the server.
    /// </summary>
    public void EnterNormalMode()
    {
        ResetTeleport();
    }

    public void ResetTeleport()
    {
        if (m_TeleportHighlight != null && m_TeleportHighlight.CanDestroy)
        {
            Object.Destroy(m_TeleportHighlight.gameObject);
            m_TeleportHighlight = null;
        }
    }
}
