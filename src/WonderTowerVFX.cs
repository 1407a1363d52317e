/*
 * Plays attack effects and toggles the peace shield on one wonder tower tile. UpdateUI stores the
 * tile and shows the shield from its tower data, Reset hides the shield, and SetSortingLayerID
 * moves it to another layer. While the component is enabled it listens on the wonder_tower_attack
 * port. An attack whose tower_id equals the stored tile's ResourceId spawns the fire and
 * projectile prefabs under the Holo child.
 */
using System.Collections;
using UnityEngine;

//VFX for wonder battle
public class WonderTowerVFX : MonoBehaviour,IConstructionController
{
    public const string VFX_PATH = "Prefab/VFX/SkillEffect/";
    public RendererSortingLayerIdModifier m_PeaceShield;
    public string m_ProjectileVfx;
    public string m_FireVfx;
    public bool m_PlayVFX = false;

    private TileData m_TileData;
    private long towerid;
    /// <summary>
    /// The subscription follows OnEnable and OnDisable, so a disabled tower hears no attacks.
    /// </summary>
    private void OnEnable()
    {
        MessageHub.inst.GetPortByAction("wonder_tower_attack").AddEvent(OnWonderTowerAttack);
    }
    private void OnDisable()
    {
        MessageHub.inst.GetPortByAction("wonder_tower_attack").RemoveEvent(OnWonderTowerAttack);
    }
    public void UpdateUI(TileData tile)
    {
        m_TileData = tile;

        if (m_TileData != null && m_TileData.WonderTowerData != null)
        {
            //show or hide the peace sheid
            if (m_PeaceShield)
            {
                m_PeaceShield.gameObject.SetActive( m_TileData.WonderTowerData.CanShowPeaceShield );
            }
        }
    }

    public void Reset()
    {
        if (m_PeaceShield)
        {
            m_PeaceShield.gameObject.SetActive(false);
        }
    }

    public void SetSortingLayerID(int sortingLayerID)
    {
        if (m_PeaceShield)
        {
            m_PeaceShield.SortingLayerName = SortingLayer.IDToName(sortingLayerID);
        }
    }

    void OnWonderTowerAttack(object data)
    {
        // Attacks that arrive before UpdateUI has stored a tile are dropped, because there is no
        // ResourceId to match them against.
        if (m_TileData == null)
        {
            return;
        }
        Hashtable payload = data as Hashtable;
        if (payload != null)
        {
            if (payload.ContainsKey("tower_id"))
            {
                long p_towerId = Utils.TryParseLong(payload, "tower_id");
                if(p_towerId == m_TileData.ResourceId)
                {
                    towerid = p_towerId;  
                    PlayAttackEffect();  
                    // For ids 2 and 4 the effect plays three times in all: now, after 0.8 s and
                    // after 2 s. Any other matching id plays it once.
                    if(towerid == 2 || towerid == 4)//Fire attacked
                    {
                        Utils.ExecuteInSecs(0.8f, PlayAttackEffect);
                        Utils.ExecuteInSecs(2f, PlayAttackEffect);
                    }
                }
            }
        }
    }

    //vfx code..

    private void PlayEffects()
    {
        PlayAttackEffect();
        Utils.ExecuteInSecs(1f, PlayAttackEffect);
        Utils.ExecuteInSecs(2f, PlayAttackEffect);
    }

    private void PlayAttackEffect()
    {
        if (!transform)
            return;

        if (string.IsNullOrEmpty(m_ProjectileVfx))
            return;

        Transform holo = transform.FindChild("Holo");
        if (!holo)
        {
            return;
        }

        IVfx fire = VfxManager.Instance.Create(VFX_PATH + m_FireVfx);
        // Casting to Component lets Unity's overloaded null check reject a missing or destroyed
        // effect before Play is called.
        if (fire as Component)
        {
            fire.Play(holo);
        }

        IVfx projectile = VfxManager.Instance.Create(VFX_PATH + m_ProjectileVfx);
        if (projectile as Component)
        {
            projectile.Play(holo);
        }
    }
}
