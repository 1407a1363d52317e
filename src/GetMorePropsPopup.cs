using UI;
using UnityEngine;

/// <summary>
/// Tells the player they are short of an item, showing its icon and name, and offers the store to
/// get more.
/// </summary>
public class GetMorePropsPopup : Popup
{
	public class Parameter : PopupParameter
	{
		public long itemId;
	}

	[SerializeField]
	private UITexture _textureIcon;
	[SerializeField]
	private UILabel _labelName;

	public override void OnOpen(UIControler.UIParameter orgParam)
	{
		base.OnOpen(orgParam);
		long itemId = (orgParam as Parameter).itemId;
		ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
		BuilderFactory.Instance.HandyBuild(_textureIcon, itemStaticInfo.ImagePath, null);
		Utils.SetItemName(_labelName, itemId);
	}

	/// <summary>The popup closes before the store opens.</summary>
	public void OnGetMoreClicked()
	{
		OnCloseClicked();
		Utils.ShowIAPStore(null);
	}

	public void OnCloseClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
