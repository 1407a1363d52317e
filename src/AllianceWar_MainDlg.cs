using UI;

/// <summary>
/// The alliance war screen opened on one of its lists; Parameter.selectType names the list
/// (knight: the fallen knight marches on the alliance).
/// </summary>
public class AllianceWar_MainDlg : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public enum SelectType
		{
			war,
			knight
		}

		public SelectType selectType;
	}

	private Parameter.SelectType selectType;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		selectType = param != null ? param.selectType : Parameter.SelectType.war;
	}
}
