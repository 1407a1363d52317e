/*
 * Two enums with explicit values: four reward kinds and two store kinds, each from 0.
 */
using UnityEngine;

public enum ValhallaRewardType
{
    Prestige = 0,   // 功绩
    Crystal = 1,    // 军徽
    ValorCoin = 2,  // 骁勇币
    Blessing = 3,   // 祝福
}

public enum ValhallaStoreType
{
    SacrificeCrystal = 0,
    ValorCoin = 1,
}
