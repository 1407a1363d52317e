using UnityEngine;
using UI;

/// <summary>
/// Base of the battle report popups. Subclasses set the flags before base.OnShow: _showLegend
/// shows the report's legend (parliament hero) part, _isMerlinTrials marks a Merlin trials report,
/// which is no mail and so has no attachment to collect.
/// </summary>
public class WarReportPopup : BaseReportPopup
{
	/// <summary>The legend part of the report.</summary>
	public GameObject legendRoot;

	protected bool _showLegend = true;
	protected bool _isMerlinTrials = false;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		NGUITools.SetActive(legendRoot, _showLegend);
		NGUITools.SetActive(btnCollectionBase, !_isMerlinTrials);
	}
}
