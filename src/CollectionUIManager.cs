/*
 * A lazily created single instance keeps a list of the CollectionUI markers it opened.
 * OpenCollectionUI first drops destroyed entries and closes any marker of the same type already
 * under that building, then builds the new marker as a child of the building. CloseCollectionUI
 * takes a marker off the list and destroys it; CollectionUI.OnClick calls it on its own marker.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts CollectionUI markers over city buildings, at most one of a type on a building.
/// </summary>
public class CollectionUIManager
{
	private static CollectionUIManager _instance;

	public static CollectionUIManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new CollectionUIManager();
			}
			return _instance;
		}
	}

	private readonly List<CollectionUI> _opened = new List<CollectionUI>();

	public CollectionUI OpenCollectionUI(Transform building, CityCircleBtnPara para, CollectionUI.CollectionType type)
	{
		// Walks backwards so RemoveAt here, and the Remove inside CloseCollectionUI, do not skip
		// the entry after one that leaves the list.
		for (int i = _opened.Count - 1; i >= 0; i--)
		{
			// A marker Unity has destroyed compares equal to null and is only pruned.
			if (_opened[i] == null)
			{
				_opened.RemoveAt(i);
			}
			else if (_opened[i].Type == type && _opened[i].transform.parent == building)
			{
				CloseCollectionUI(_opened[i]);
			}
		}
		GameObject go = new GameObject("CollectionUI_" + type);
		go.transform.parent = building;
		go.transform.localPosition = Vector3.zero;
		// The collider lets NGUI's raycast reach the marker, so taps arrive at
		// CollectionUI.OnClick.
		go.AddComponent<BoxCollider>();
		CollectionUI ui = go.AddComponent<CollectionUI>();
		ui.Setup(para, type);
		_opened.Add(ui);
		return ui;
	}

	public void CloseCollectionUI(CollectionUI ui)
	{
		_opened.Remove(ui);
		if (ui != null)
		{
			// Detached at once, because Destroy takes effect only at the frame's end.
			ui.transform.parent = null;
			Object.Destroy(ui.gameObject);
		}
	}
}
