/*
 * Lists past pit explore rankings in a table. OnShow clones a hidden container template once per
 * round, in list order, and fills each clone with that round's rank rows. OnHide clears and
 * destroys those clones, so each showing starts from an empty table.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// Shows the past pit explore rankings, one group per round keyed by its start time: a rank
/// container for each round, newest first as the server sent them.
/// </summary>
public class PitExploreViewRankPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public List<KeyValuePair<int, List<PitExplorePayload.PitRankDataWithTime>>> rankDataList;
	}

	[SerializeField]
	private UITable m_Table;
	[SerializeField]
	private PitExploreRankContainer m_ContainerPrefab;
	[SerializeField]
	private GameObject m_NoRankTip;

	private List<KeyValuePair<int, List<PitExplorePayload.PitRankDataWithTime>>> _rankDataList;
	private List<PitExploreRankContainer> _containers = new List<PitExploreRankContainer>();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter param = orgParam as Parameter;
		_rankDataList = param.rankDataList;
		// Hides the template so it never shows as a row of its own; each clone is activated after
		// it is made.
		m_ContainerPrefab.gameObject.SetActive(false);
		foreach (KeyValuePair<int, List<PitExplorePayload.PitRankDataWithTime>> round in _rankDataList)
		{
			GameObject go = Utils.DuplicateGOB(m_ContainerPrefab.gameObject, m_Table.transform);
			go.SetActive(true);
			PitExploreRankContainer container = go.GetComponent<PitExploreRankContainer>();
			container.SetData(round.Value);
			_containers.Add(container);
		}
		// An empty list shows only the no-rank tip.
		m_NoRankTip.SetActive(_rankDataList.Count == 0);
		m_Table.Reposition();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		foreach (PitExploreRankContainer container in _containers)
		{
			container.ClearData();
			Destroy(container.gameObject);
		}
		// Emptying the list keeps the next OnHide from reaching containers already destroyed.
		_containers.Clear();
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
