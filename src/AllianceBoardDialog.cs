using DB;
using UI;

/// <summary>
/// The message board of an alliance, opened for the alliance in its Parameter.
/// </summary>
public class AllianceBoardDialog : Dialog
{
	private AllianceData m_AllianceData;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		if (param != null)
			m_AllianceData = param.allianceData;
	}

	public class Parameter : Dialog.DialogParameter
	{
		public AllianceData allianceData;
	}
}
