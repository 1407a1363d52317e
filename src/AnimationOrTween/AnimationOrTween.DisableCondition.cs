using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Condition that will cause the effect's gameObject to be disabled when the effect finishes.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Uses the same -1 and 1 signs as Direction, so a finished direction can be compared with
        /// these directly.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
