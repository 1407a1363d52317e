/*
 * Shows a colored crystal over owned resource and pit-mine tiles, and a sword when the owner is
 * neither the local player nor an alliance mate. CanHaveIndicator is the static filter for which
 * tiles get an indicator. UpdateUI then sets the color of the inherited m_Crystal and toggles the
 * sword and the whole object, comparing the tile's owner and alliance with PlayerData.inst. For
 * hostile tiles, UpdateTipUI may hide the indicator again.
 */
using UnityEngine;
using DB;

public class ResSpriteIndicator : SpriteIndicator
{
    [SerializeField]
    private GameObject m_Sword;

    static Color playerColor = new Color(0f, 208 / 255f, 7 / 255f);
    static Color enemyColor = new Color(202 / 255f, 37 / 255f, 37 / 255f);
    static Color allyColor = Utils.GetColorFromHex(0x00ADFF);

    /// <summary>
    /// Returns true only for tiles with a nonzero owner whose type is one of the four resource
    /// types or a pit mine. Unowned tiles and every other type return false.
    /// </summary>
    public static bool CanHaveIndicator(TileData tileData)
    {
        if (tileData.OwnerID == 0)
            return false;

        switch (tileData.TileType)
        {
            case TileType.Resource1:
            case TileType.Resource2:
            case TileType.Resource3:
            case TileType.Resource4:
            case TileType.PitMine:
                return true;
        }

        return false;
    }
    public override void UpdateUI(TileData tile)
    {
        if (tile.OwnerID == 0)
        {
            m_Sword.SetActive(false);
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            if (tile.OwnerID == PlayerData.inst.uid)
            {
                m_Sword.SetActive(false);
                m_Crystal.color = playerColor;
            }
            else
            {
                // Without alliance data the AllianceID comparison is skipped, so a tile owned by
                // anyone else is drawn as an enemy.
                var alliance = PlayerData.inst.allianceData;
                if (alliance != null)
                {
                    if (tile.AllianceID == PlayerData.inst.allianceId)
                    {
                        m_Crystal.color = allyColor;
                        m_Sword.SetActive(false);
                    }
                    else
                    {
                        m_Crystal.color = enemyColor;
                        m_Sword.SetActive(true);

                        UpdateTipUI(tile);
                    }
                }
                else
                {
                    m_Crystal.color = enemyColor;
                    m_Sword.SetActive(true);

                    UpdateTipUI(tile);
                }



            }
        }
    }

    /// <summary>
    /// Runs after the enemy branch has activated the object. For a foreigner account currently
    /// joined in the alliance war, an enemy tile whose user has a different AcGroupId is hidden
    /// entirely. Tiles without UserData stay visible.
    /// </summary>
    void UpdateTipUI(TileData tile)
    {
        if (PlayerData.inst.userData.IsForeigner)
        {
            if (AllianceWarPayload.Instance.IsPlayerCurrentJoined())
            {
                if (tile.UserData != null && tile.UserData.AcGroupId != PlayerData.inst.userData.AcGroupId)
                {
                    NGUITools.SetActive(this.gameObject, false);
                }

            }
        }

    }

}
