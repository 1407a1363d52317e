using UnityEngine;

/// <summary>
/// Part of a tile banner that marks the temple skills released on the tile: one mark for a
/// beneficial spell, one for a harmful one, each shown while such a spell is releasing there.
/// </summary>
public class PVPTempleSkillBannerPart : MonoBehaviour
{
    public GameObject m_BuffMark;
    public GameObject m_DebuffMark;

    public void SetTileData(TileData tile)
    {
        bool buff = false, debuff = false;
        foreach (long id in tile.MagicIds)
        {
            DB.AllianceMagicData data = DB.DBManager.inst.DB_AllianceMagic.Get(id);
            if (data == null || data.CurrentState != "releasing")
                continue;
            TempleSkillInfo info = ConfigManager.inst.DB_TempleSkill.GetById(data.ConfigId);
            if (info == null)
                continue;
            if (info.IsHarmfull == 1)
                debuff = true;
            else
                buff = true;
        }
        if (m_BuffMark)
            m_BuffMark.SetActive(buff);
        if (m_DebuffMark)
            m_DebuffMark.SetActive(debuff);
    }
}
