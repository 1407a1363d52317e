/*
 * Pairs a unit statistics record with a troop count and a class name. The class is either passed
 * in or worked out from the record's ID by substring tests. The count drives garrison changes and
 * gather capacity. Both garrison updates and capacity only handle records of type basic, mapping
 * the ID to one of five troop kinds; other types change nothing and give zero capacity.
 */
using System;

using UnityEngine;

//The union class of a specific kind of troops.
public class Unit
{
    private string _class;
    private int _count;
    private Unit_StatisticsInfo _definition;

    /// <summary>
    /// Looks up the record by class and level. The class name is stored exactly as given, not
    /// worked out from the record's ID.
    /// </summary>
    public Unit(string className, int level, int count)
    {
        _class = className;
        _count = count;
        _definition = ConfigManager.inst.DB_Unit_Statistics.GetData(_class, level);
    }

    /// <summary>
    /// Looks up the record by its full ID and hands it to the constructor below, which works out
    /// the class.
    /// </summary>
    public Unit(string id, int count)
        : this(ConfigManager.inst.DB_Unit_Statistics.GetData(id), count)
    {
    }

    public Unit(Unit_StatisticsInfo unitDef, int count)
    {
        // Order matters here. The defense checks come first because those IDs also contain
        // infantry, cavalry or ranged, so an ID containing defense_vsinfantry gets that class
        // instead of infantry. An ID that matches no test leaves Class null.
        if (unitDef.ID.Contains("defense_vsinfantry"))
        {
            _class = "defense_vsinfantry";
        }
        else if (unitDef.ID.Contains("defense_vscavalry"))
        {
            _class = "defense_vscavalry";
        }
        else if (unitDef.ID.Contains("defense_vsranged"))
        {
            _class = "defense_vsranged";
        }
        else if (unitDef.ID.Contains("defense_vsartilleryclose"))
        {
            _class = "defense_vsartilleryclose";
        }
        else if (unitDef.ID.Contains("infantry"))
        {
            _class = "infantry";
        }
        else if (unitDef.ID.Contains("cavalry"))
        {
            _class = "cavalry";
        }
        else if (unitDef.ID.Contains("ranged"))
        {
            _class = "ranged";
        }
        else if (unitDef.ID.Contains("mage"))
        {
            _class = "mage";
        }
        else if (unitDef.ID.Contains("siege")) 
        {
            _class = "siege";
        }
        else if (unitDef.ID.Contains("hero"))
        {
            _class = "hero";
        }
        else if (unitDef.ID.Contains("boss"))
        {
            _class = "boss";
        }
        _count = count;
        _definition = unitDef;

    }

    public string Class
    {
        get { return _class; }
    }

    public Unit_StatisticsInfo Definition
    {
        get { return _definition; }
    }

    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    public void EnterCity()
    {
        // Adds the whole count to the garrison, and LeaveCity subtracts it. The two calls balance
        // only if Count is unchanged between them.
        UpdateGarrison(_count);
    }

    public void LeaveCity()
    {
        UpdateGarrison(-_count);
    }

    /// <summary>
    /// Every basic unit is booked under its kind's tier 1 key, whatever its own level. For example,
    /// a basic ranged unit with amount 50 adds 50 to ranged_t1. Non-basic records change nothing.
    /// </summary>
    public void UpdateGarrison(int amount)
    {
        if (_definition.Type.Equals("basic"))
        {
            if (_definition.ID.Contains("infantry"))
            {
                GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("infantry_t1", amount);
            }
            else if (_definition.ID.Contains("cavalry"))
            {
                GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("cavalry_t1", amount);
            }
            else if (_definition.ID.Contains("ranged"))
            {
                GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("ranged_t1", amount);
            }
            else if (_definition.ID.Contains("mage"))
            {
                GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("mage_t1", amount);
            }
            else if (_definition.ID.Contains("siege"))
            {
                GameEngine.Instance.PlayerData.CityData.OffsetTroopTypeCount("siege_t1", amount);
            }
        }
    }

    public int GatherCapacity(int heroID = 0)
    {
        return GatherCapacity(_definition, _count, heroID);
    }

    /// <summary>
    /// Capacity is the count times the record's gather capacity, adjusted by the load property of
    /// its kind and by the hero. Mage uses the close artillery load and siege uses the far one. The
    /// product is cast to int, dropping any fraction. A null record, a non-basic type or an
    /// unmatched ID returns 0.
    /// </summary>
    public static int GatherCapacity(Unit_StatisticsInfo unitDef, int unitCount, int heroID)
    {
        if ((unitDef != null) && (unitDef.Type.Equals("basic")))
        {
            if (unitDef.ID.Contains("infantry"))
            {
                return (int)((unitCount) * Property.EffectiveValue(unitDef.GatherCapacity, Property.INFANTRY_LOAD, heroID));
            }
            else if (unitDef.ID.Contains("cavalry"))
            {
                return (int)((unitCount) * Property.EffectiveValue(unitDef.GatherCapacity, Property.CAVALRY_LOAD, heroID));
            }
            else if (unitDef.ID.Contains("ranged"))
            {
                return (int)((unitCount) * Property.EffectiveValue(unitDef.GatherCapacity, Property.RANGED_LOAD, heroID));
            }
            else if (unitDef.ID.Contains("mage"))
            {
                return (int)((unitCount) * Property.EffectiveValue(unitDef.GatherCapacity, Property.ARTYCLOSE_LOAD, heroID));
            }
            else if (unitDef.ID.Contains("siege")) 
            {
                return (int)((unitCount) * Property.EffectiveValue(unitDef.GatherCapacity, Property.ARTYFAR_LOAD, heroID));
            }
        }
        return 0;
    }
}
