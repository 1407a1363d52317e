/*
 * Labels a kingdom boss tile on the map. After the base banner update, it looks up the boss config
 * by the tile's configId and writes the level and localized name into one text mesh. It then hides
 * the circle and the troop progress bar. Without boss data or a config entry, only the base update
 * applies.
 */
using I2.Loc;
using UnityEngine;

/// <summary>
/// PVP banner.. (those white flag showing a name and state... on PVP map near a wonder)
/// </summary>
public class PVPKingdomBossBanner : SpriteBanner
{
    [SerializeField] protected TextMesh m_bossName;
    [SerializeField] protected TextMesh m_bossLevel;
    [SerializeField] protected UISpriteMesh m_circle;
    [SerializeField] protected TextMesh m_progressDesc;

    [SerializeField] protected UISpriteMeshProgressBar m_troopProgressBar;

    public override void UpdateUI( TileData tile )
    {
        base.UpdateUI(tile);

        var bossData = tile.KingdomBossData;
        if (bossData != null)
        {
            KingdomBossStaticInfo kingdomBossStaticInfo = ConfigManager.inst.DB_KingdomBoss.GetItem(bossData.configId);

            if (kingdomBossStaticInfo != null)
            {
                m_bossName.text = Utils.XLAT("id_lv") + kingdomBossStaticInfo.BossLevel + " " +
                               kingdomBossStaticInfo.LocalName;

                m_circle.gameObject.SetActive(false);
                m_troopProgressBar.gameObject.SetActive(false);
            }
        }
    }
}
