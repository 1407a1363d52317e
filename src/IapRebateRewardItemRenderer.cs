/*
 * Displays one rebate reward item, with its name, formatted count, icon and background taken from
 * the item config by id. Press, click and release drive the item tooltip.
 */
using UnityEngine;

public class IapRebateRewardItemRenderer : MonoBehaviour 
{
	public UILabel itemName;
	public UILabel itemCount;
	public UITexture itemTexture;
	public UITexture border;
	
	private long itemId;
	private IapRebateRewards.RewardItemInfo rewardItemInfo;

		
	public void SetData(IapRebateRewards.RewardItemInfo rewardItemInfo)
	{
		this.rewardItemInfo = rewardItemInfo;
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		if(rewardItemInfo == null)
		{
			return;
		}
		
		ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(rewardItemInfo.rewardItemId);

		// An id missing from the item config leaves the labels, icon and itemId as they were.
		if (itemStaticInfo != null)
		{
			Utils.SetItemName(itemName, itemStaticInfo.internalId);

			itemCount.text = Utils.FormatThousands(rewardItemInfo.rewardItemCount.ToString());
			
			itemId = itemStaticInfo.internalId;
			BuilderFactory.Instance.HandyBuild(itemTexture,itemStaticInfo.ImagePath,null,true,false);
			Utils.SetItemBackground(border,rewardItemInfo.rewardItemId);
		}
	}
	
	public void OnClickHandler()
	{
		Utils.ShowItemTip(itemId, border.transform);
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
