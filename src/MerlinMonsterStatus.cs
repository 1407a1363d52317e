/*
 * Monster states with explicit values: attackable 0, defeated 1, locked 2.
 */
using UnityEngine;

public enum MerlinMonsterStatus
{
    can_attack = 0,
    defeated = 1,
    locked = 2,
}
