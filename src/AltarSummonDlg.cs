using UI;

/// <summary>
/// The altar summon screen, opened by ItemAltarSummonUse for the summon item being used.
/// </summary>
public class AltarSummonDlg : UI.Dialog
{
	public class Parameter : DialogParameter
	{
		public long itemId;
	}

	private long itemId;

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter p = orgParam as Parameter;
		itemId = p.itemId;
	}
}
