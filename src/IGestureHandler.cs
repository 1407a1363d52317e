/*
 * Handles a pan gesture from its delta and touch point, returning a bool.
 */
using UnityEngine;

public interface IGestureHandler
{
    bool HandlePan(Vector2 delta, Vector2 touchPoint);
}
