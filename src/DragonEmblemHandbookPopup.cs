/*
 * Popup wrapper for the handbook. Showing it hides and then re-shows the content view, so every
 * opening rebuilds the handbook from config, and hiding it tears that content down.
 */
using UnityEngine;
using UI;
using NGUI_Extensions;

public class DragonEmblemHandbookPopup : Popup
{
	public DragonEmblemHandbookContent content;
	
	public override void OnShow (UIControler.UIParameter orgParam)
	{
		base.OnShow (orgParam);
		UpdateUI ();
	}
	
	public override void OnHide (UIControler.UIParameter orgParam)
	{
		base.OnHide (orgParam);
		HideAllContent ();
	}
	
	private void UpdateUI ()
	{
		HideAllContent ();
		content.Show ();
	}
	
	private void HideAllContent ()
	{
		content.Hide ();
	}
	
	public void OnCloseBtnClicked ()
	{
		UIManager.inst.ClosePopup (ID);
	}
}
