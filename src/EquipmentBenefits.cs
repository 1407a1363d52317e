using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The benefit list of an equipment, artifact or skill panel: one row per non-zero benefit (the
/// row template holds the property icon, name and value), laid out by the grid inside scrollView.
/// </summary>
public class EquipmentBenefits : MonoBehaviour
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject template;

	private List<GameObject> _rows = new List<GameObject>();
	private GameObjectPool _pool;

	/// <summary>
	/// Rebuilds the rows from benefits; rows of an earlier call go back to the pool first.
	/// </summary>
	public void Init(Benefits benefits)
	{
		if (_pool == null)
		{
			_pool = new GameObjectPool();
			_pool.Initialize(template, grid.gameObject);
		}
		ReleaseRows();

		List<Benefits.BenefitValuePair> pairs = benefits.GetBenefitsPairs(true);
		for (int i = 0; i < pairs.Count; i++)
		{
			PropertyDefinition prop = pairs[i].propertyDefinition;
			if (prop == null)
				continue;
			GameObject go = _pool.AddChild(grid.gameObject);
			go.SetActive(true);
			UILabel nameLabel = go.transform.Find("Name").GetComponent<UILabel>();
			UILabel valueLabel = go.transform.Find("Value").GetComponent<UILabel>();
			UITexture icon = go.transform.Find("Icon").GetComponent<UITexture>();
			nameLabel.text = prop.Name;
			valueLabel.text = prop.ConvertToDisplayString(pairs[i].value, true);
			BuilderFactory.Instance.HandyBuild(icon, prop.ImagePath);
			_rows.Add(go);
		}
		grid.Reposition();
	}

	public void Dispose()
	{
		ReleaseRows();
		if (_pool != null)
			_pool.Clear();
	}

	private void ReleaseRows()
	{
		for (int i = 0; i < _rows.Count; i++)
		{
			_pool.Release(_rows[i]);
			_rows[i].SetActive(false);
		}
		_rows.Clear();
	}
}
