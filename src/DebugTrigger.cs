/*
 * Declares an empty component with no behaviour of its own, which can be attached to a GameObject.
 */
using UnityEngine;

public class DebugTrigger : MonoBehaviour
{
    public DebugTrigger()
	{
	}
}
