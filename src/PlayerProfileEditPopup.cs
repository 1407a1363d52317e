using System;
using System.Collections;
using UI;

/// <summary>
/// A popup that edits the player's profile (its name, its motto), opened from the profile;
/// closeCallBack runs when it closes, so the profile can show what was changed. The input starts
/// with the present value; confirming sends the filtered text under the subclass's action, and
/// the popup closes once the server took it (the reply's user row changes the player).
/// </summary>
public abstract class PlayerProfileEditPopup : Popup
{
	public class Parameter : Popup.PopupParameter
	{
		public Action closeCallBack;
	}

	public UIInput m_Input;

	private Parameter _parameter;

	/// <summary>The request that changes the value, and the key it takes the text under.</summary>
	protected abstract string Action { get; }
	protected abstract string Key { get; }
	protected abstract string CurrentValue { get; }
	protected abstract string SuccessToast { get; }

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		_parameter = orgParam as Parameter;
		m_Input.value = CurrentValue;
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		if (_parameter != null && _parameter.closeCallBack != null)
		{
			_parameter.closeCallBack();
		}
	}

	public virtual void OnConfirmBtnClick()
	{
		string text = m_Input.value.Trim();
		if (text == CurrentValue || IllegalWordsUtils.WarningIllegalWords(text))
			return;
		Hashtable postData = new Hashtable();
		postData[Key] = text;
		MessageHub.inst.GetPortByAction(Action).SendRequest(postData, (bool ret, object data) =>
		{
			// A refused change leaves the popup open for another try.
			if (ret)
			{
				UIManager.inst.toast.Show(Utils.XLAT(SuccessToast), null, 3f);
				UIManager.inst.ClosePopup(ID);
			}
		}, true);
	}

	public void OnCloseBtnClick()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
