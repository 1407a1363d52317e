using System;
using UnityEngine;

/// <summary>
/// One reward of the lottery: the item's icon and count. A click asks the screen to show the
/// item's tip beside the row.
/// </summary>
public class LotteryDiyItemRenderer : MonoBehaviour
{
	public UITexture itemTexture;
	public UITexture itemBackground;
	public UILabel itemCount;

	public event Action<LotteryDiyBaseData.RewardData, LotteryDiyPayload.LotteryArea, Vector3> onItemTipsDisplay;

	private LotteryDiyBaseData.RewardData _rewardData;
	private LotteryDiyPayload.LotteryArea _lotteryArea;

	public void SetData(LotteryDiyBaseData.RewardData rewardData, LotteryDiyPayload.LotteryArea lotteryArea)
	{
		_rewardData = rewardData;
		_lotteryArea = lotteryArea;
		ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(rewardData.itemId);
		if (itemInfo != null)
		{
			BuilderFactory.Instance.HandyBuild(itemTexture, itemInfo.ImagePath, null);
			Utils.SetItemBackground(itemBackground, itemInfo.internalId);
		}
		itemCount.text = "x" + Utils.FormatThousands(rewardData.number.ToString());
	}

	public void OnItemClicked()
	{
		if (onItemTipsDisplay != null)
			onItemTipsDisplay(_rewardData, _lotteryArea, transform.localPosition);
	}
}
