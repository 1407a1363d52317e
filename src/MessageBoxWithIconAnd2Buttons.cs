/*
 * A yes/no popup with two content lines and an optional icon. It is set up by calling Initialize
 * directly rather than through a popup parameter. Each button runs its stored callback, if one is
 * set, and then closes the popup through PopupBase.Close.
 */
using System;
using UnityEngine;

public class MessageBoxWithIconAnd2Buttons : PopupBase
{
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_ContentLabel1;
	[SerializeField]
	private UILabel m_ContentLabel2;
	[SerializeField]
	private UILabel m_YesLabel;
	[SerializeField]
	private UILabel m_NoLabel;
	[SerializeField]
	private UIButton m_YesButton;
	[SerializeField]
	private UIButton m_NopButton;
	[SerializeField]
	private UIButton m_CloseButton;
    [SerializeField]
    private UITexture m_Icon;
	
	public Action onYes;
    public Action onNo;

	#region UI.Popup implements
    public void Initialize(string title, string content1, string content2, string yes, string no, Action yesCallback, Action noCallback, string iconPath = "")
    {
        m_TitleLabel.text = title;
        m_ContentLabel1.text = content1;
        m_ContentLabel2.text = content2;
        m_YesLabel.text = yes;
        m_NoLabel.text = no;
        // The default empty path skips the icon; any other path is passed with m_Icon to
        // BuilderFactory.HandyBuild.
        if(iconPath != string.Empty)
        {
            BuilderFactory.Instance.HandyBuild(m_Icon, iconPath);
        }
        onYes = yesCallback;
        onNo = noCallback;
    }
	#endregion
	
	public void OnYes()
	{
		if (onYes != null)
		{
			onYes();
		}
		OnClose();
	}

    public void OnNo()
    {
        if (onNo != null)
        {
            onNo();
        }
        OnClose();
    }
	
	public void OnClose()
	{
		base.Close();
	}
}
