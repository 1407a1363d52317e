using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A world map tile that shows a monster (PVE). It is recycled: OnInitialize when it is taken for
/// a tile, OnFinalize when it is given back. It keeps the sorting layer calculator the map gave it
/// and the animation event relays of its monster model.
/// </summary>
public class PVETile : PVPTile, IRecycle
{
    protected ISortingLayerCalculator calculator;

    private List<MonsterAnimEvent> m_MonsterAnimEvents = new List<MonsterAnimEvent>();

    /// <summary>
    /// The animation event relays found under the tile by the last UpdateMonsterAnimEvents.
    /// </summary>
    public List<MonsterAnimEvent> MonsterAnimEvents
    {
        get { return m_MonsterAnimEvents; }
    }

    public virtual void OnInitialize()
    {
    }

    public virtual void OnFinalize()
    {
        m_MonsterAnimEvents.Clear();
    }

    /// <summary>
    /// Finds the animation event relays under the tile again, inactive ones included; called once a
    /// new model is in place.
    /// </summary>
    protected void UpdateMonsterAnimEvents()
    {
        m_MonsterAnimEvents.Clear();
        m_MonsterAnimEvents.AddRange(GetComponentsInChildren<MonsterAnimEvent>(true));
    }

    public virtual void SetSortingLayerID(ISortingLayerCalculator calculator)
    {
        this.calculator = calculator;
    }

    /// <summary>
    /// Runs every frame once a calculator is set; tiles override it to put their renderers on the
    /// calculator's layer.
    /// </summary>
    protected virtual void UpdateSortingLayer()
    {
    }

    protected virtual void Update()
    {
        if (calculator != null)
            UpdateSortingLayer();
    }
}
