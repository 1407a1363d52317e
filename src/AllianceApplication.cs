using UI;

/// <summary>
/// The popup that follows an application to an alliance, for the alliance in its Parameter.
/// </summary>
public class AllianceApplication : Popup
{
	private long m_AllianceId;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		if (param != null)
			m_AllianceId = param.allianceId;
	}

	public class Parameter : Popup.PopupParameter
	{
		public long allianceId;
	}
}
