/*
 * Fills one unit row from the unit config found by its id: icon, localized name, wounded count
 * with thousands separators, and tier as Roman numerals. When no config exists for the id, nothing
 * is set and Unit stays null, which the owner's grid sort places last.
 */
using DB;
using I2.Loc;
using UnityEngine;

public class AllianceHospitalWoundedRenderer : MonoBehaviour
{
    public UITexture m_TroopIcon;

    public UILabel m_TroopName;

    public UILabel m_TroopCount;

    public UILabel m_Tier;

    private Unit_StatisticsInfo m_Unit;

    public void SetData(string unitId, AllianceHospitalHealingData healingData)
    {
        m_Unit = ConfigManager.inst.DB_Unit_Statistics.GetData(unitId);
        if (m_Unit != null)
        {
            BuilderFactory.Instance.HandyBuild(m_TroopIcon, m_Unit.Troop_ICON, null, true, false, string.Empty);
            m_TroopName.text = ScriptLocalization.Get(m_Unit.Troop_Name_LOC_ID, true);
            m_TroopCount.text = Utils.FormatThousands(healingData.total.ToString());
            m_Tier.text = Utils.GetRomaNumeralsBelowTen(m_Unit.Troop_Tier);
        }
    }

    public Unit_StatisticsInfo Unit {
        get {
            return m_Unit;
        }
    }
}
