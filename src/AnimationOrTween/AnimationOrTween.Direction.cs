using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Whether the effect is playing in reverse or forward.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// The values are the sign of the play direction. Toggle is 0, which means neither forward
        /// nor reverse.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
