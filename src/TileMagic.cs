/*
 * Keeps the spell visuals on one altar tile in step with the alliance magic records the tile
 * refers to. UpdateVFX drives everything: it reads the tile's magic ids and looks each one up in
 * the alliance magic table and the skill config. From that it turns three lasting effects (buff,
 * debuff and charging) on or off, and ids that vanished since the last call while still releasing
 * fire a one-shot cast effect. Each effect is tracked by the handle VfxManager returned, with -1
 * meaning none, and every Destroy method resets it to -1 so the Create methods and
 * SetSortingLayerID can test it. The sorting layer set last is stored and applied again after
 * every update.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class TileMagic
{
    private const string VFX_PATH = "Prefab/VFX/Altar/";

    private DummyPoint m_dummyPoint;

    private TileData m_TileData;

    private int m_sortingLayerId;

    /// <summary>
    /// Magic ids seen on the previous UpdateVFX call; comparing the current ids against this list
    /// is how vanished spells are found.
    /// </summary>
    protected List<long> m_previousMagicId = new List<long>();

    /// <summary>
    /// Handles from VfxManager for each live effect; -1 marks that no effect of that kind is
    /// playing.
    /// </summary>
    protected long m_benifetBuffEffectId = -1;
    protected long m_deleteBuffEffectId = -1;
    protected long m_assaultEffectId = -1;
    protected long m_powerupEffectId = -1;

    public TileMagic(TileData tileData)
    {
        m_TileData = tileData;
    }

    protected void CreateBenefetEffect(Transform parent)
    {
        // Any existing buff effect is deleted first, so at most one handle per kind is ever
        // tracked; the other Create methods follow the same pattern.
        DestroyBenefetEffect();
        string vfxName = "fx_dragon_altar_buff";
        m_benifetBuffEffectId = VfxManager.Instance.CreateAndPlay(VFX_PATH + vfxName, parent);
    }

    protected void DestroyBenefetEffect()
    {
        if (m_benifetBuffEffectId != -1)
        {
            VfxManager.Instance.Delete(m_benifetBuffEffectId);
            m_benifetBuffEffectId = -1;
        }
    }

    protected void CreateDeleteBuffEffect(Transform parent)
    {
        DestroyDeleteBuffEffect();
        string vfxName = "fx_dragon_altar_debuff";
        m_deleteBuffEffectId = VfxManager.Instance.CreateAndPlay(VFX_PATH + vfxName, parent);
    }

    protected void DestroyDeleteBuffEffect()
    {
        if (m_deleteBuffEffectId != -1)
        {
            VfxManager.Instance.Delete(m_deleteBuffEffectId);
            m_deleteBuffEffectId = -1;
        }
    }

    protected void CreatePowerupEffect(Transform parent)
    {
        DestroyPowerupEffect();
        string vfxName = "fx_altar_locking";
        m_powerupEffectId = VfxManager.Instance.CreateAndPlay(VFX_PATH + vfxName, parent);
    }

    protected void DestroyPowerupEffect()
    {
        if (m_powerupEffectId != -1)
        {
            VfxManager.Instance.Delete(m_powerupEffectId);
            m_powerupEffectId = -1;
        }
    }

    protected void CreateAssaultEffect(Transform parent, string effectName)
    {
        AudioManager.Instance.PlaySound("sfx_alliance_altar_cast_spell", false);
        DestroyAssaultEffect();
        // The cast effect is attached to a DummyPoint placed at the tile's position under the map
        // transform, not to the tile itself, and a new point is created only when none is held.
        if (!m_dummyPoint)
        {
            m_dummyPoint = DummyPoint.Create(parent.position, PVPSystem.Instance.Map.transform);
        }
        m_assaultEffectId = VfxManager.Instance.CreateAndPlay(VFX_PATH + effectName, (IVfxTarget)m_dummyPoint);
    }

    protected void DestroyAssaultEffect()
    {
        if (m_dummyPoint)
        {
            DummyPoint.Destory(m_dummyPoint);
        }
        if (m_assaultEffectId != -1)
        {
            VfxManager.Instance.Delete(m_assaultEffectId);
            m_assaultEffectId = -1;
        }
    }

    /// <summary>
    /// Removes only the lasting effects; the cast effect and the remembered ids stay, while Reset
    /// clears all of them.
    /// </summary>
    public void Hide()
    {
        DestroyBenefetEffect();
        DestroyDeleteBuffEffect();
        DestroyPowerupEffect();
    }

    public void Reset()
    {
        m_previousMagicId.Clear();
        DestroyBenefetEffect();
        DestroyDeleteBuffEffect();
        DestroyAssaultEffect();
        DestroyPowerupEffect();
        m_previousMagicId.Clear();
    }

    public void UpdateVFX(Transform transform)
    {
        bool isBenefitMagicExist = false, isDeleteBuffMagicExist = false, isPowerupMagicExsit = false;
        // Copies the ids into a local list, so the checks below and the later comparison all work
        // on one snapshot of MagicIds.
        List<long> magicIdList = new List<long>();
        foreach (var id in m_TileData.MagicIds)
            magicIdList.Add(id);

        foreach (var id in magicIdList)
        {
            DB.AllianceMagicData data = DB.DBManager.inst.DB_AllianceMagic.Get(id);
            if (data != null)
            {
                // A releasing spell counts as harmful when IsHarmfull is 1 and as beneficial for
                // any other value; several spells of one kind still give a single effect.
                if (data.CurrentState == "releasing")
                {
                    TempleSkillInfo info = ConfigManager.inst.DB_TempleSkill.GetById(data.ConfigId);

                    if (info != null)
                    {
                        if (info.IsHarmfull == 1) //Harmfull
                            isDeleteBuffMagicExist = true;
                        else                      //BenefitialMagic
                            isBenefitMagicExist = true;
                    }
                }

                // A record holds one state string, so it sets either a releasing flag or the
                // charging flag, but different records can set all three flags in the same call.
                if (data.CurrentState == "charging")
                {
                    isPowerupMagicExsit = true;
                }
            }
        }

        // Ids present last time but gone now, whose record still says releasing, get the skill's
        // DisplayEffect played once; e.g. previous ids {5, 7} and current ids {7} check only id 5.
        foreach (var id in m_previousMagicId)
        {
            if (!magicIdList.Contains(id))
            {
                DB.AllianceMagicData data = DB.DBManager.inst.DB_AllianceMagic.Get(id);
                if (data != null)
                {
                    if (data.CurrentState == "releasing")
                    {
                        TempleSkillInfo info = ConfigManager.inst.DB_TempleSkill.GetById(data.ConfigId);
                        if (info != null)
                        {
                            if (!string.IsNullOrEmpty(info.DisplayEffect))
                                CreateAssaultEffect(transform, info.DisplayEffect);
                        }
                    }
                }
            }
        }

        // Lasting effects are created only when wanted and absent, and destroyed once no matching
        // spell remains, so repeated calls with the same state leave running effects untouched.
        if (isBenefitMagicExist && m_benifetBuffEffectId == -1)
            CreateBenefetEffect(transform);

        if (isDeleteBuffMagicExist && m_deleteBuffEffectId == -1)
            CreateDeleteBuffEffect(transform);

        if (isPowerupMagicExsit && m_powerupEffectId == -1)
            CreatePowerupEffect(transform);

        if (!isBenefitMagicExist)
            DestroyBenefetEffect();
        if (!isDeleteBuffMagicExist)
            DestroyDeleteBuffEffect();
        if(!isPowerupMagicExsit)
            DestroyPowerupEffect();

        // The snapshot becomes the baseline for the next call's vanished-id check.
        m_previousMagicId.Clear();
        m_previousMagicId.AddRange(magicIdList);

        // Applies the stored layer again so effects created during this call get it too.
        SetSortingLayerID(m_sortingLayerId);
    }

    /// <summary>
    /// Stores the layer for later updates and sets it on each live effect whose object is a
    /// MonoBehaviour carrying a ParticleSortingOrderModifier; effects without one are left as they
    /// are.
    /// </summary>
    public void SetSortingLayerID(int sortingLayerID)
    {
        m_sortingLayerId = sortingLayerID;
        long[] keys = new long[] { m_benifetBuffEffectId, m_deleteBuffEffectId, m_powerupEffectId, m_assaultEffectId };
        foreach (var key in keys)
        {
            if(key != -1)
            {
                IVfx vfx = VfxManager.Instance.GetVfxByGuid(key);
                if (vfx != null)
                {
                    MonoBehaviour mono = vfx as MonoBehaviour;
                    if (mono)
                    {
                        ParticleSortingOrderModifier modifier = vfx.gameObject.GetComponent<ParticleSortingOrderModifier>();
                        if (modifier != null)
                        {
                            // The modifier takes a layer name, so the id is turned into a name
                            // through Unity's SortingLayer table.
                            modifier.SortingLayerName = SortingLayer.IDToName(sortingLayerID);
                        }
                    }
                }
            }
        }
    }
}
