/*
 * The troop breakdown of a war report, opened from the report popup. For each side it lists every
 * lord by name, then per troop group the unit rows, cloned from the templates into the table.
 * OnHide destroys the clones.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class WarReportDetail : Popup
{
	public class Parameter : PopupParameter
	{
		public Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> pattackertroopdetail;
		public Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> pdefendertroopdetail;
	}

	public UIScrollView sv;
	public UITable attackerTable;
	public UITable defenderTable;
	public UILabel leaderTemplate;
	public UILabel groupTemplate;
	public SoldierInfo soldierTemplate;

	/// <summary>
	/// Holds every clone that FillSide and AddLabel make, on both tables. OnHide destroys them and
	/// clears the list, so a later OnShow fills tables that start empty again.
	/// </summary>
	private List<GameObject> pool = new List<GameObject>();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		// orgParam must be a Parameter. The attacker and defender maps come from it, keyed by lord
		// name, then by troop group name.
		Parameter param = orgParam as Parameter;
		// The templates are hidden, and each clone is activated on its own once added, so only the
		// clones show in the tables.
		leaderTemplate.gameObject.SetActive(false);
		groupTemplate.gameObject.SetActive(false);
		soldierTemplate.gameObject.SetActive(false);
		FillSide(attackerTable, param.pattackertroopdetail);
		FillSide(defenderTable, param.pdefendertroopdetail);
		// The scroll view is reset only after both tables are filled, so its bounds take in all
		// the new rows.
		sv.ResetPosition();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		foreach (GameObject go in pool)
		{
			// Object.Destroy acts at the end of the frame. Detaching first takes the row out of
			// its table at once.
			go.transform.parent = null;
			Object.Destroy(go);
		}
		pool.Clear();
	}

	private void FillSide(UITable table, Dictionary<string, Dictionary<string, List<SoldierInfo.Data>>> detail)
	{
		// A missing side adds nothing, and its table is not repositioned.
		if (detail == null)
			return;
		foreach (KeyValuePair<string, Dictionary<string, List<SoldierInfo.Data>>> leader in detail)
		{
			AddLabel(table, leaderTemplate, leader.Key);
			foreach (KeyValuePair<string, List<SoldierInfo.Data>> group in leader.Value)
			{
				// Group keys are translated before display; lord names are shown as they stand.
				AddLabel(table, groupTemplate, Utils.XLAT(group.Key));
				foreach (SoldierInfo.Data soldier in group.Value)
				{
					GameObject go = NGUITools.AddChild(table.gameObject, soldierTemplate.gameObject);
					go.SetActive(true);
					pool.Add(go);
					go.GetComponent<SoldierInfo>().SeedData(soldier);
				}
			}
		}
		// Reposition runs once, after all the leader labels, group labels and unit rows are added,
		// and lays them out in order.
		table.Reposition();
	}

	private void AddLabel(UITable table, UILabel template, string text)
	{
		GameObject go = NGUITools.AddChild(table.gameObject, template.gameObject);
		go.SetActive(true);
		pool.Add(go);
		go.GetComponent<UILabel>().text = text;
	}
}
