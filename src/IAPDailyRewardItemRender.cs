/*
 * Shows one reward item's icon, count and background, and drives its tooltip: press starts a
 * delayed tip, click shows it at once, and release stops it. Release frees the icon texture
 * through BuilderFactory.
 */
using UnityEngine;

public class IAPDailyRewardItemRender : MonoBehaviour 
{
	public UILabel itemCount;
	public UITexture itemTexture;
	public UITexture border;
	
	private long itemId;
	
	public void SetData(ItemStaticInfo itemStaticInfo , int itemCount)
	{
		itemId = itemStaticInfo.internalId;
		this.itemCount.text = itemCount.ToString();
		BuilderFactory.Instance.Build(itemTexture,itemStaticInfo.ImagePath,null,true,false,true);
		Utils.SetItemBackground(border,itemStaticInfo.internalId);
	}
	
	public void Release()
	{
		BuilderFactory.Instance.Release(itemTexture);
	}
	
	public void OnClickHandler()
	{
		Utils.ShowItemTip(itemId,border.transform);
	}
	
	public void OnReleaseHandler()
	{
		Utils.StopShowItemTip();
	}
	
	public void OnPressHandler()
	{
		Utils.DelayShowTip(itemId, border.transform);
	}
}
