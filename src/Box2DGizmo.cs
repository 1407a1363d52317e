/*
 * An empty MonoBehaviour that adds no behavior to its object.
 */
using UnityEngine;

public class Box2DGizmo : MonoBehaviour {
}
