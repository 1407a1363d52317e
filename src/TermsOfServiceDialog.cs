using UI;

/// <summary>
/// Shows a legal text: the title and the description come as localization keys in the Parameter.
/// </summary>
public class TermsOfServiceDialog : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public string title;
		public string description;
	}

	public UILabel m_Title;
	public UILabel m_Description;
	public UIScrollView m_ScrollView;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		m_Title.text = Utils.XLAT(param.title);
		m_Description.text = Utils.XLAT(param.description);
		m_ScrollView.ResetPosition();
	}

	public void OnBackPressed()
	{
		UIManager.inst.CloseDlg();
	}
}
