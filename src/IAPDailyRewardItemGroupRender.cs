/*
 * Fills a fixed set of item renderers from a reward list, links each one's drag handler to a
 * shared scroll view, hides the unused renderers, and later releases the filled ones.
 */
using System.Collections.Generic;

using UnityEngine;

public class IAPDailyRewardItemGroupRender : MonoBehaviour
{
	public IAPDailyRewardItemRender[] itemRender;

	private int index = 0;
	private List<IAPDailyRewardItemRender> itemList = new List<IAPDailyRewardItemRender>();

	public void SeedData(List<Reward.RewardsValuePair> rewardList , UIScrollView scrollView)
	{
		index = 0;
		// rewardList must not be longer than itemRender, because reward i always goes to renderer
		// i.
		for(int i = 0 ; i < rewardList.Count ; i++)
		{
			long internalId = rewardList[i].internalID;
			int count = rewardList[i].value;
			
			ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(internalId);
			
			itemRender[i].SetData(itemStaticInfo,count);
			
			itemList.Add(itemRender[i]);
			
			UIDragScrollView dragScroll = itemRender[i].gameObject.GetComponentInChildren<UIDragScrollView>();
			dragScroll.scrollView = scrollView;
			index++;
		}
		
		for(int i = index ; i < itemRender.Length ; i++)
		{
			NGUITools.SetActive(itemRender[i].gameObject,false);
		}
	}
	
	public void Release()
	{
		// Only renderers filled by SeedData are in itemList, so hidden ones are not released here.
		for(int i = 0 ; i < itemList.Count ; i++)
		{
			itemList[i].Release();
		}
		itemList.Clear();
	}
}
