using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rows of a screen's pick list: copies of the template label under the grid, one a choice,
/// each calling its action when tapped.
/// </summary>
[Serializable]
public class ChoiceRows
{
	public UIGrid grid;
	public UILabel template;

	private List<GameObject> _rows = new List<GameObject>();

	/// <summary>
	/// Replaces the rows by one for each choice, named and labelled as given.
	/// </summary>
	public void Fill<T>(IEnumerable<T> choices, Func<T, string> name, Func<T, string> text, Action<T> onClick)
	{
		foreach (GameObject row in _rows)
			UnityEngine.Object.Destroy(row);
		_rows.Clear();
		foreach (T choice in choices)
		{
			UILabel row = NGUITools.AddChild(grid.gameObject, template.gameObject).GetComponent<UILabel>();
			row.name = name(choice);
			row.text = text(choice);
			UIEventListener.Get(row.gameObject).onClick = go => onClick(choice);
			_rows.Add(row.gameObject);
		}
		grid.Reposition();
	}
}
