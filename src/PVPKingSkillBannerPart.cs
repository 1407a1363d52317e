using UnityEngine;

/// <summary>
/// Part of a city banner shown while the king picks the target of a king skill on the kingdom
/// map: it marks the cities the skill can be cast on.
/// </summary>
public class PVPKingSkillBannerPart : MonoBehaviour
{
    public GameObject m_TargetMark;

    public void SetTileData(TileData tile)
    {
        bool target = HallOfKingdomUtils.PendingKingSkill != null && tile.TileType == TileType.City
            && tile.OwnerID != PlayerData.inst.uid;
        if (m_TargetMark)
            m_TargetMark.SetActive(target);
    }
}
