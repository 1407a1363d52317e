using UnityEngine;

/// <summary>
/// Part of a tile banner for the alliance war: while the war is being fought, a tile of an
/// alliance in the player's war group shows the alliance's tag with the name in the war label,
/// and the plain name is hidden; at any other time the plain name shows.
/// </summary>
public class PVPAllianceWarBannerPart : MonoBehaviour
{
    public GameObject m_WarRoot;
    public TextMesh m_WarLabel;

    public void SetTileData(TileData tile, TextMesh nameLabel, Renderer nameRenderer)
    {
        AllianceGroupData group = FindGroup(tile);
        bool inWar = group != null && nameLabel != null;
        if (inWar && m_WarLabel != null)
            m_WarLabel.text = "[" + group.acronym + "] " + nameLabel.text;
        if (m_WarRoot)
            m_WarRoot.SetActive(inWar);
        if (nameRenderer)
            nameRenderer.enabled = !inWar;
    }

    static AllianceGroupData FindGroup(TileData tile)
    {
        AllianceWarActivityData war = ActivityManager.Intance.allianceWar;
        if (war.GetAllianceWarState() != AllianceWarActivityData.AllianceWarState.Opened || war.GroupDataList == null)
            return null;
        long allianceId = tile.AllianceID != 0 ? tile.AllianceID : tile.BuildingAllianceID;
        if (allianceId == 0)
            return null;
        foreach (AllianceGroupData group in war.GroupDataList)
        {
            if (group.alliance_id == allianceId)
                return group;
        }
        return null;
    }
}
