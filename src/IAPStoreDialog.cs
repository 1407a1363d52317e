using UI;

/// <summary>
/// The gold store. Opened with a package group id, it shows that group's package first.
/// </summary>
public class IAPStoreDialog : Dialog
{
	public class Parameter : Dialog.DialogParameter
	{
		public string groupId;
	}

	/// <summary>The package group to show first; empty for the store's own order.</summary>
	public string FocusGroupId { get; private set; }

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		FocusGroupId = param != null && param.groupId != null ? param.groupId : string.Empty;
	}
}
