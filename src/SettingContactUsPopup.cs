/*
 * Contact popup whose help button closes it and opens the FAQ view; in the editor the button does
 * nothing.
 */
using UnityEngine;

public class SettingContactUsPopup : UI.Popup
{
	public SettingContactUsPopup()
	{
	}

    public void OnCloseHandler()
    {
        UI.UIManager.inst.ClosePopup(ID, null);
    }

    public void OnOpenHelpShift()
    {
        if (Application.isEditor)
        {
            return;
        }
        UI.UIManager.inst.ClosePopup(ID, null);
        AccountManager.Instance.ShowFASQs();
    }
}
