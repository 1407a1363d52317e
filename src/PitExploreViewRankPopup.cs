using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// Shows the past pit explore rankings, one group per round keyed by its start time.
/// </summary>
public class PitExploreViewRankPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public List<KeyValuePair<int, List<PitExplorePayload.PitRankDataWithTime>>> rankDataList;
	}

	private List<KeyValuePair<int, List<PitExplorePayload.PitRankDataWithTime>>> _rankDataList;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter param = orgParam as Parameter;
		_rankDataList = param.rankDataList;
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
