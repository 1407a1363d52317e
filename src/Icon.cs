using UnityEngine;

/// <summary>
/// A picture with text lines under it, fed with an IconData: the texture shows data.image, the
/// labels show data.contents in order. When data.Data holds an item id, the background takes the
/// item's quality frame and (unless StopAutoFillName was called) the first label the item's name.
/// Clicks and presses go to the delegates; after StartAutoTip the icon shows the item tip itself.
/// </summary>
public class Icon : ComponentRenderBase
{
	public delegate void OnIconEventDelegate(Icon icon);

	const string DEFAULT_BACKGROUND = "Texture/Equipment/frame_equipment_5";

	public UITexture texture;
	public UITexture iconBackground;
	public UILabel[] labels;
	/// <summary>The frame the item tip is placed beside.</summary>
	public Transform mBorder;

	public OnIconEventDelegate OnIconClickDelegate;
	public OnIconEventDelegate OnIconPressDelegate;
	public OnIconEventDelegate OnIconRelaseDelegate;

	bool autoFillName = true;
	bool autoTip;

	public void FeedData(IconData iconData)
	{
		FeedData((IComponentData)iconData);
	}

	public override void Init()
	{
		IconData iconData = data as IconData;
		if (iconData == null)
			return;
		// A portrait shows the local picture; the player's uploaded icon (customIcon) is not fetched.
		if (texture != null && iconData.image != null)
			BuilderFactory.Instance.HandyBuild(texture, iconData.image, null);
		if (labels != null)
		{
			for (int i = 0; i < labels.Length; i++)
			{
				if (labels[i] == null)
					continue;
				labels[i].text = iconData.contents != null && i < iconData.contents.Length ? iconData.contents[i] : string.Empty;
			}
		}
		long itemId;
		if (TryGetItemId(out itemId))
		{
			if (iconBackground != null)
				Utils.SetItemBackground(iconBackground, itemId);
			if (autoFillName && labels != null && labels.Length > 0 && labels[0] != null)
				Utils.SetItemName(labels[0], itemId);
		}
	}

	public void SetData(string image, params string[] contents)
	{
		FeedData(new IconData(image, contents));
	}

	public void SetData(string image, string customIcon, int lordTitle, string[] contents)
	{
		FeedData(new IconData(image, customIcon, lordTitle, contents));
	}

	public void StopAutoFillName()
	{
		autoFillName = false;
	}

	public void StartAutoTip()
	{
		autoTip = true;
	}

	public void LoadDefaultBackgroud()
	{
		if (iconBackground != null)
			BuilderFactory.Instance.HandyBuild(iconBackground, DEFAULT_BACKGROUND, null);
	}

	/// <summary>Lets go of the textures and forgets the data.</summary>
	public override void Dispose()
	{
		if (texture != null)
			BuilderFactory.Instance.Release(texture);
		if (iconBackground != null)
			BuilderFactory.Instance.Release(iconBackground);
		base.Dispose();
	}

	bool TryGetItemId(out long itemId)
	{
		itemId = 0;
		IconData iconData = data as IconData;
		if (iconData == null || iconData.Data == null)
			return false;
		if (iconData.Data is long)
			itemId = (long)iconData.Data;
		else if (iconData.Data is int)
			itemId = (int)iconData.Data;
		else
			return false;
		return ConfigManager.inst.DB_Items.GetItem(itemId) != null;
	}

	void OnClick()
	{
		long itemId;
		if (autoTip && TryGetItemId(out itemId))
			Utils.ShowItemTip(itemId, mBorder);
		if (OnIconClickDelegate != null)
			OnIconClickDelegate(this);
	}

	void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			long itemId;
			if (autoTip && TryGetItemId(out itemId))
				Utils.DelayShowTip(itemId, mBorder);
			if (OnIconPressDelegate != null)
				OnIconPressDelegate(this);
		}
		else
		{
			if (autoTip)
				Utils.StopShowItemTip();
			if (OnIconRelaseDelegate != null)
				OnIconRelaseDelegate(this);
		}
	}
}
