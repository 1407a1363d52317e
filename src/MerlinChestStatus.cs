/*
 * Chest progress states with explicit values 0 to 2: not ready, claimable, claimed.
 */
using UnityEngine;

public enum MerlinChestStatus
{
    not_ready = 0,
    can_claim = 1,
    claimed = 2
}
