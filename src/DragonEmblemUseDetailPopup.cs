/*
 * Popup that shows one emblem item's icon, localized name and a count passed in by the caller,
 * with a button that opens the emblem compose dialog focused on that emblem.
 */
using UnityEngine;
using UI;

public class DragonEmblemUseDetailPopup : Popup 
{
	public UITexture _EmblemIcon;
	public UILabel _EmblemName;
	public UILabel _EmblemCount;
	private long itemId;
	private long itemCount;
	private ItemStaticInfo itemInfo;
	private DragonEmblemInfo emblemInfo;
	public class Parameter : UI.Popup.PopupParameter
	{
		public long itemId;
		public long itemCount;
	}
	void InitUI()
	{
		BuilderFactory.Instance.HandyBuild(_EmblemIcon, emblemInfo.ImagePath, null);
		_EmblemName.text = itemInfo.LocName;
		_EmblemCount.text = itemCount.ToString();
	}
	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		Parameter param = orgParam as Parameter;
		// On a missing parameter the error is logged and the fields stay unset, so InitUI would
		// then fail on the null config lookups.
		if (param == null)
		{
			D.error( "GemUsedDetailPopup.Parameter is null");
			return;
		}
		itemId = param.itemId;
		itemCount = param.itemCount;

		// The item config supplies the name, and the emblem config supplies the icon and the ID
		// used by the armory button.
		itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
		emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfoByItemID(itemId);
	}
	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		// The labels are filled on show, which relies on OnOpen having stored the looked-up
		// configs first.
		InitUI();
	}
	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
	}
	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
	}
	public void OnGoToArmoryClicked()
	{
		// Index and slot -1 open the compose dialog without a chosen slot, with this emblem
		// preselected; this popup then closes.
		UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemComposeDialog",
			new DragonEmblemComposeDialog.Parameter
			{
				index = -1,
				currentSelectInfoID = emblemInfo.internalId,
				slotIndex = -1
			}, true, true, true);
		UIManager.inst.ClosePopup(ID);
	}
	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
