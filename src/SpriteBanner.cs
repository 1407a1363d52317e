/*
 * Floating name and level banner for map tiles, implementing IRecycle. CanHaveBanner decides which
 * tile types get one. UpdateUI hands the tile to whichever of the temple-skill, king-skill and
 * alliance-war parts are assigned. A sorting layer set with SetSortingLayerID is applied to the
 * banner's sorting modifiers on the next Update.
 */
using UnityEngine;
using System.Collections.Generic;
using DB;

public class SpriteBanner : MonoBehaviour, IRecycle
{
    public TextMesh m_NameLabel;
    public TextMesh m_LevelLabel;
    public UISpriteMesh m_Background;

    public PVPTempleSkillBannerPart m_TempleSkillBannerPart;
    public PVPKingSkillBannerPart m_KingSkillBannerPart;
    public PVPAllianceWarBannerPart m_AllianceWarBannerPart;

    /// <summary>
    /// Cached in Start and passed to the alliance-war part; it stays null before Start runs or when
    /// there is no name label.
    /// </summary>
    protected Renderer m_NameRenderer;

    void Start()
    {
        if (m_NameLabel)
        {
            m_NameRenderer = m_NameLabel.GetComponent<Renderer>();
        }
    }

    /// <summary>
    /// Empty virtual IRecycle hooks that subclasses can override.
    /// </summary>
    public virtual void OnInitialize()
    {

    }
    public virtual void OnFinalize()
    {

    }

    /// <summary>
    /// Reads and writes go through the name label; without one, reads return an empty string and
    /// writes are dropped.
    /// </summary>
    public string Name
    {
        get
        {
            if (m_NameLabel != null)
                return m_NameLabel.text;
            return string.Empty;
        }
        set
        {
            if (m_NameLabel != null)
                m_NameLabel.text = value;
        }
    }

    /// <summary>
    /// Works like Name, but for the level label.
    /// </summary>
    public string Level
    {
        get
        {
            if (m_LevelLabel != null)
                return m_LevelLabel.text;
            return string.Empty;
        }
        set
        {
            if (m_LevelLabel != null)
                m_LevelLabel.text = value;
        }
    }

    /// <summary>
    /// A fixed allow-list; any tile type not listed returns false.
    /// </summary>
    public static bool CanHaveBanner(TileType type)
    {
        switch (type)
        {
            case TileType.City:
            case TileType.Camp:
            case TileType.Resource1:
            case TileType.Resource2:
            case TileType.Resource3:
            case TileType.Resource4:
            case TileType.Encounter:
            case TileType.Wonder:
            case TileType.WonderTower:
            case TileType.GveCamp:
            case TileType.AllianceFortress:
            case TileType.EventVisitNPC:
            case TileType.AllianceWarehouse:
            case TileType.AllianceSuperMine:
            case TileType.AlliancePortal:
            case TileType.AllianceHospital:
            case TileType.AllianceTemple:
            case TileType.WorldBoss:
            case TileType.Digsite:
            case TileType.PitMine:
            case TileType.KingdomBoss:
            case TileType.AllianceValhalla:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Each part is optional and skipped when unassigned; the alliance-war part also gets the name
    /// label and its renderer.
    /// </summary>
    public virtual void UpdateUI(TileData tile)
    {
        if (m_TempleSkillBannerPart)
        {
            m_TempleSkillBannerPart.SetTileData(tile);
        }

        if (m_KingSkillBannerPart)
        {
            m_KingSkillBannerPart.SetTileData(tile);
        }

        if (m_AllianceWarBannerPart)
        {
            m_AllianceWarBannerPart.SetTileData(tile, m_NameLabel, m_NameRenderer);
        }

    }

    private ISortingLayerCalculator m_SortingLayerCalculator;
    private bool m_SortingLayerChanged = false;
    private List<SortingOrderModifier> m_SortingOrderModifiers = new List<SortingOrderModifier>();

    /// <summary>
    /// Only records the calculator and raises a flag; the layer name is applied in the next Update.
    /// </summary>
    public void SetSortingLayerID(ISortingLayerCalculator calculator)
    {
        m_SortingLayerCalculator = calculator;
        m_SortingLayerChanged = true;
    }

    /// <summary>
    /// Clears the flag before applying, so each SetSortingLayerID call leads to one pass over the
    /// modifiers.
    /// </summary>
    public virtual void Update()
    {
        if (m_SortingLayerChanged)
        {
            m_SortingLayerChanged = false;
            if (m_SortingOrderModifiers != null)
            {
                for (int i = 0; i < m_SortingOrderModifiers.Count; ++i)
                {
                    m_SortingOrderModifiers[i].sortingLayer = m_SortingLayerCalculator.GetSortingLayerName();
                }
            }
        }
    }

}
