using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// What to do if the effect's game object is currently disabled.
    /// </summary>

    public enum EnableCondition
    {
        /// <summary>
        /// Behaviour when play is requested while the object is inactive.
        /// </summary>
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }
}
