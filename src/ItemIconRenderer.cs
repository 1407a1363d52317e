using UnityEngine;

/// <summary>
/// An item's picture in its quality frame with one line of text (the count, or the text given).
/// With the tip enabled, a press shows the item's tip after a moment, a click at once, and the
/// release takes it away.
/// </summary>
public class ItemIconRenderer : MonoBehaviour
{
	const string DEFAULT_BACKGROUND = "Texture/Equipment/frame_equipment_5";

	public UITexture itemIcon;
	public UITexture background;
	public UILabel countLabel;
	/// <summary>The frame the item tip is placed beside.</summary>
	public Transform border;

	long _itemId;
	bool _enableTip;

	/// <summary>Shows the item; count (when above zero) or else text goes to the label.</summary>
	public void SetData(long itemId, string text = "", bool enableTip = false, int count = 0)
	{
		_itemId = itemId;
		_enableTip = enableTip;
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
		if (itemIcon != null && info != null)
			BuilderFactory.Instance.HandyBuild(itemIcon, info.ImagePath, null);
		if (background != null)
			Utils.SetItemBackground(background, itemId);
		SetText(count > 0 ? count.ToString() : text);
	}

	/// <summary>Shows a picture that is not an item, in the plain frame, with text on the label.</summary>
	public void SetData(string imagePath, string text)
	{
		_itemId = 0;
		_enableTip = false;
		if (itemIcon != null)
			BuilderFactory.Instance.HandyBuild(itemIcon, imagePath, null);
		if (background != null)
			BuilderFactory.Instance.HandyBuild(background, DEFAULT_BACKGROUND, null);
		SetText(text);
	}

	void SetText(string text)
	{
		if (countLabel == null)
			return;
		countLabel.text = text;
		countLabel.gameObject.SetActive(!string.IsNullOrEmpty(text));
	}

	Transform TipBorder
	{
		get { return border != null ? border : transform; }
	}

	void OnClick()
	{
		if (_enableTip && _itemId > 0)
			Utils.ShowItemTip(_itemId, TipBorder);
	}

	void OnPress(bool isPressed)
	{
		if (!_enableTip || _itemId <= 0)
			return;
		if (isPressed)
			Utils.DelayShowTip(_itemId, TipBorder);
		else
			Utils.StopShowItemTip();
	}
}
