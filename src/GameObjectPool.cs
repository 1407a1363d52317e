using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of one prefab instead of creating and destroying them. Released copies wait under
/// the pool's parent until AddChild hands them out again; Clear destroys them.
/// </summary>
public class GameObjectPool
{
	private GameObject _prefab;
	private GameObject _parent;
	private readonly List<GameObject> _free = new List<GameObject>();

	public void Initialize(GameObject prefab, GameObject parent)
	{
		_prefab = prefab;
		_parent = parent;
	}

	/// <summary>A free copy, or a new one, under parent with a reset local position, rotation and scale.</summary>
	public GameObject AddChild(GameObject parent)
	{
		if (_free.Count == 0)
		{
			return NGUITools.AddChild(parent, _prefab);
		}
		GameObject go = _free[_free.Count - 1];
		_free.RemoveAt(_free.Count - 1);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}

	public void Release(GameObject go)
	{
		go.transform.parent = _parent.transform;
		_free.Add(go);
	}

	public void Clear()
	{
		foreach (GameObject go in _free)
		{
			Object.Destroy(go);
		}
		_free.Clear();
	}
}
