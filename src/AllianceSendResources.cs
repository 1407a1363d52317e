using UI;

/// <summary>
/// The popup that sends resources to an alliance member's city through the marketplace
/// ("AllianceSendTradePopup"), opened with the member, the tax and the marketplace's capacity.
/// </summary>
public class AllianceSendResources : Popup
{
	private Parameter m_Param;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		m_Param = orgParam as Parameter;
	}

	public class Parameter : Popup.PopupParameter
	{
		/// <summary>The member who gets the resources.</summary>
		public long Uid;
		/// <summary>The share of the resources the trade costs, e.g. 0.12.</summary>
		public double TaxPercent;
		/// <summary>How much the marketplace can send at once.</summary>
		public int MaxResourceLoad;
		public Coordinate TargetLocation;
	}
}
