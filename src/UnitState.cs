/*
 * Bit flags for unit activities; each is a distinct power of two, so states combine.
 */
using System;

[Flags]
public enum UnitState
{
    marching = 1,
    rallying = 2,
    occupying = 4,
    gathering = 8,
    guarding = 16,
    captive = 32,
}
