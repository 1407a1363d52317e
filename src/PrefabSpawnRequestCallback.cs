/*
 * Callback delegate that receives a GameObject and an untyped userData object.
 */
using UnityEngine;

public delegate void PrefabSpawnRequestCallback(GameObject go, object userData);
