using UI;

/// <summary>
/// What the rename items' popups share: the name input, filled with the current name, and the OK
/// button, which sends RenameRequest with the typed name; the reply's data brings the new name and
/// the popup closes.
/// </summary>
public abstract class RenamePopup : Popup
{
	public UIInput nameInput;

	protected abstract string RenameRequest { get; }

	protected abstract string CurrentName { get; }

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		nameInput.value = CurrentName;
	}

	public void OnOkClick()
	{
		string name = nameInput.value.Trim();
		if (name.Length == 0 || name == CurrentName)
			return;
		RequestManager.inst.SendRequest(RenameRequest, Utils.Hash("name", name), (ok, data) =>
		{
			if (ok)
				UIManager.inst.ClosePopup(ID);
		}, true);
	}
}
