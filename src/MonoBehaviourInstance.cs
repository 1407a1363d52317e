using UnityEngine;

/// <summary>
/// Base of the pooled list entries that a dialog keeps and releases by their game object.
/// </summary>
public class MonoBehaviourInstance : MonoBehaviour
{
}
