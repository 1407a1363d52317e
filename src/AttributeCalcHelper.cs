using System.Collections.Generic;
using UnityEngine;
using DB;

/// <summary>
/// Works out how much a battle attribute grows from the bonuses that apply in a fight: the battle
/// buffs on the player and, for the player's own side, the knight's own bonuses. Each attribute
/// has a percentage property; the bonus is that share of the base value.
/// </summary>
public class AttributeCalcHelper
{
    private static AttributeCalcHelper _instance;

    public static AttributeCalcHelper Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AttributeCalcHelper();
            return _instance;
        }
    }

    private static readonly Dictionary<DragonKnightAttibute.Type, string> PropertyKeys = new Dictionary<DragonKnightAttibute.Type, string>
    {
        { DragonKnightAttibute.Type.FireDamge, "prop_dragon_knight_fire_damage_percent" },
        { DragonKnightAttibute.Type.NaturalDamge, "prop_dragon_knight_nature_damage_percent" },
        { DragonKnightAttibute.Type.WaterDamge, "prop_dragon_knight_water_damage_percent" },
    };

    /// <summary>
    /// The extra value of the attribute (not including baseValue). The evil side (the dungeon's
    /// monsters) has no knight, so only its buffs count.
    /// </summary>
    public int CalcAttributeInBattle(int baseValue, DragonKnightAttibute.Type type, bool isEvil, List<BattleBuff> buffs, DragonKnightData dragonData)
    {
        string key = PropertyKeys[type];
        float percent = 0f;
        if (buffs != null)
        {
            for (int i = 0; i < buffs.Count; i++)
            {
                percent += buffs[i].GetBenefit(key);
            }
        }
        if (!isEvil && dragonData != null)
        {
            float own;
            if (dragonData.benefits.TryGetValue(key, out own))
            {
                percent += own;
            }
        }
        return Mathf.CeilToInt(baseValue * percent);
    }
}
