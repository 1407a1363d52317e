/*
 * A one-button message popup whose OK and close paths both end by closing it by ID through the UI
 * manager. OK runs its own callback first. The close callback is stored separately and runs from
 * OnHide, not from a button press.
 */
using System;
using UI;
using UnityEngine;


public class MessageBoxWith1Button : UI.Popup
{
	#region Parameter
	public class Parameter : PopupParameter
	{
		public string Title;
		public string Content;
		public string Okay;
		public System.Action OkayCallback;
		public System.Action OnCloseCallback;
	}
	#endregion

	
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_ContentLabel;
	[SerializeField]
	private UILabel m_OkayLabel;
	[SerializeField]
	private UIButton m_OkayButton;
	[SerializeField]
	private UIButton m_CloseButton;
	
	public System.Action onOK;
    public System.Action onClose;
	
	
	#region UI.Popup implements
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		Parameter param = orgParam as Parameter;
		m_TitleLabel.text = param.Title;
		m_ContentLabel.text = param.Content;
		m_OkayLabel.text = param.Okay;
		onOK = param.OkayCallback;
        onClose = param.OnCloseCallback;
	}

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Runs after the base hide handling. The callback is set from the Parameter in OnShow, so
        // when it was not supplied, nothing happens here.
        if (onClose != null)
        {
            onClose();
        }
    }
	#endregion
	
	public void OnOkayPressed()
	{
		if (onOK != null)
		{
			onOK();
		}
		OnClosePressed();
	}
	
	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
