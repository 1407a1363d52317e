/*
 * Base class for tile indicators. In Start it collects every SortingOrderModifier under the
 * object, including inactive ones. On the Update after SetSortingLayerID, it applies the
 * calculator's sorting layer to all of them. Subclasses set up their display in UpdateUI, using
 * m_Crystal.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class SpriteIndicator : MonoBehaviour
{
       
    [SerializeField]
    protected UISpriteMesh m_Crystal;

    private ISortingLayerCalculator m_SortingLayerCalculator;
    private bool m_SortingLayerChanged = false;

    private List<SortingOrderModifier> m_SortingOrderModifiers = new List<SortingOrderModifier>();

    void Start()
    {
        GetComponentsInChildren(true, m_SortingOrderModifiers);
    }

    /// <summary>
    /// Applied in Update, which uses it once and clears the flag.
    /// </summary>
    public void SetSortingLayerID(ISortingLayerCalculator calculator)
    {
        m_SortingLayerCalculator = calculator;
        m_SortingLayerChanged = true;
    }

    void Update()
    {
        if (m_SortingLayerChanged)
        {
            m_SortingLayerChanged = false;
            for (int i = 0; i < m_SortingOrderModifiers.Count; ++i)
            {
                m_SortingOrderModifiers[i].sortingLayer = m_SortingLayerCalculator.GetSortingLayerName();
            }
        }
    }

    public abstract void UpdateUI(TileData tile);
}
