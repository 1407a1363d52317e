using System;
using UI;

/// <summary>
/// A popup that edits the player's profile (its name, its motto), opened from the profile;
/// closeCallBack runs when it closes, so the profile can show what was changed.
/// </summary>
public class PlayerProfileEditPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public Action closeCallBack;
	}

	private Parameter _parameter;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		if (_parameter != null && _parameter.closeCallBack != null)
		{
			_parameter.closeCallBack();
		}
	}
}
