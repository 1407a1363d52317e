/*
 * Shows one reward item tile with its icon, background border, name and count. It keeps the item
 * ID so the click and press handlers can show the item's tip, at once or delayed, anchored at the
 * border. Releasing hides the tip.
 */
using UnityEngine;

public class IAPStoreContentRenderer : MonoBehaviour 
{
	public UITexture m_ItemIcon;
	public UILabel m_ItemName;
	public UILabel m_ItemCount;
	public UITexture border;
    long itemId = 0;

	public void SetData(ItemStaticInfo itemStaticInfo, int itemCount)
	{
        itemId = itemStaticInfo.internalId;
        BuilderFactory.Instance.HandyBuild(m_ItemIcon, itemStaticInfo.ImagePath, null);
        Utils.SetItemBackground(border, itemStaticInfo.internalId);
		Utils.SetItemName (m_ItemName, itemStaticInfo.internalId);
		m_ItemCount.text = itemCount.ToString();
    }

    public void OnClickHandler(){
        Utils.ShowItemTip(itemId, border.transform);
    }
    public void OnReleaseHandler(){
        Utils.StopShowItemTip();
    }
    public void OnPressHandler(){
        Utils.DelayShowTip(itemId, border.transform);
    }
}
