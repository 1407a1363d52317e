/*
 * A single-message popup. OnShow fills the title and content from its Parameter and keeps the
 * close callback, which OnClosePressed runs before asking the UI manager to close this popup by
 * ID.
 */
using System;
using UI;
using UnityEngine;


public class MessageBox : UI.Popup
{
	#region Parameter
	public class Parameter : PopupParameter
	{
		public string Title;
		public string Content;
		public Action CloseCallback;
	}
	#endregion


	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_ContentLabel;
	[SerializeField]
	private UIButton m_CloseButton;

	public Action onColose;

	#region UI.Popup implements
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		Parameter param = orgParam as Parameter;
		m_TitleLabel.text = param.Title;
		m_ContentLabel.text = param.Content;
		onColose = param.CloseCallback;
	}
	#endregion

	public void OnClosePressed()
	{
		if (onColose != null)
		{
			onColose();
		}
		UIManager.inst.ClosePopup(ID);
	}
}
