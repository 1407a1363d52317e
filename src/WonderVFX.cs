/*
 * Drives the hit effects, sounds and status props on the wonder itself. UpdateUI stores the tile
 * and shows the peace shield and golden sword from its wonder data, and Reset hides both. Every
 * message on the wonder_tower_attack port plays a hit effect under the VFX child, whatever its
 * tower_id. The id picks fire or lightning, and the spawned effect takes the shield's sorting
 * layer.
 */
using UnityEngine;
using System.Collections;

//VFX for wonder battle
public class WonderVFX : MonoBehaviour, IConstructionController
{
    public RendererSortingLayerIdModifier m_PeaceShield;
    public GameObject m_GoldenSword;

    private TileData m_TileData;
    private const string vfx1path = "Prefab/VFX/fx_wonder_hit_new";
    private const string vfx2path = "Prefab/VFX/fx_wonder_hit_fire";

    public GameObject m_hit0;
    public GameObject m_hit1;

    /// <summary>
    /// Awake calls this and OnDestroy calls OnFinalize, so the subscription lasts the object's
    /// whole life, including while it is inactive.
    /// </summary>
    public void OnInitialize()
    {
        MessageHub.inst.GetPortByAction("wonder_tower_attack").AddEvent(OnWonderTowerAttack);
    }

    public void OnFinalize()
    {
        MessageHub.inst.GetPortByAction("wonder_tower_attack").RemoveEvent(OnWonderTowerAttack);
    }

    public void UpdateUI(TileData tile)
    {
        m_TileData = tile;

        if (m_TileData != null && m_TileData.WonderData != null)
        {
            //show or hide the peace sheid
            if (m_PeaceShield)
            {
                m_PeaceShield.gameObject.SetActive(m_TileData.WonderData.CanShowPeaceShield);
            }

            //show or hide the golden sword
            if (m_GoldenSword)
            {
                m_GoldenSword.SetActive(m_TileData.WonderData.CanShowGoldenSword);
            }
        }
    }

    void Awake()
    {
        OnInitialize();
    }

    void OnDestroy()
    {
        OnFinalize();
    }

    public void Reset()
    {
        if (m_PeaceShield)
        {
            m_PeaceShield.gameObject.SetActive(false);
        }

        if (m_GoldenSword)
        {
            m_GoldenSword.SetActive(false);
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
        Hashtable payload = data as Hashtable;
        if (payload != null)
        {
            if (payload.ContainsKey("tower_id"))
            {
                long p_towerId = Utils.TryParseLong(payload, "tower_id");

                PlayAttackEffect(p_towerId);
            }
        }
    }

    //-------------------------code related to vfx-------------------------
    private void PlayAttackEffect(long towerid)
    {
        // The handler stays subscribed while the object is inactive, so this check keeps hidden
        // wonders from playing sounds and effects.
        if (!gameObject.activeSelf)
        {
            return;
        }

        string vfxpath = vfx1path;
        // Ids 2 and 4 take the fire prefab and fire sound. Any other id, 1 for instance, takes the
        // default hit prefab and the lightning sound.
        if(towerid == 2 || towerid == 4)
        {
            AudioManager.Instance.PlaySound("sfx_kingdom_wonder_fire_receive", false);
            vfxpath = vfx2path;
        }
        else
        {
            AudioManager.Instance.PlaySound("sfx_kingdom_wonder_lightning_receive", false);
        }
        long vfxid = VfxManager.Instance.CreateAndPlay(vfxpath, transform.FindChild("VFX"));
        GameObject obj = VfxManager.Instance.Get(vfxid).gameObject;
        RendererSortingLayerIdModifier mod = obj.GetComponent<RendererSortingLayerIdModifier>();

        // The spawned effect copies the shield's sorting layer name, so after SetSortingLayerID it
        // draws in the same layer as the shield.
        if (m_PeaceShield)
        {
            mod.SortingLayerName = m_PeaceShield.SortingLayerName;
        }
    }
}
