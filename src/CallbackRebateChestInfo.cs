/*
 * One chest node on the rebate bar: opened once its tier is rebated, otherwise closed, with the
 * collect effect played and the closed chest un-greyed when the topped-up amount reaches the
 * tier's target. A null tier leaves everything unchanged.
 */
using UnityEngine;

public class CallbackRebateChestInfo : MonoBehaviour
{
	public GameObject openedBox;

	public GameObject closedBox;

	public GameObject canCollectEffect;

	public UISprite borderPrefab;

	public UILabel boxTargetCount;

	public void SetData(RebateByRechargeRewards rebateRewards)
	{
		if (rebateRewards != null)
		{
			if (rebateRewards.Rebated)
			{
				NGUITools.SetActive(this.openedBox, true);
				NGUITools.SetActive(this.closedBox, false);
			}
			else
			{
				NGUITools.SetActive(this.openedBox, false);
				NGUITools.SetActive(this.closedBox, true);
			}
			// E.g. target 500 with 600 topped up and not yet rebated plays the effect; a rebated
			// tier always stops it.
			if (!rebateRewards.Rebated && GloryCallbackActivityPayload.Instance.RechargeCallbackData.RechargedAmount >= rebateRewards.TargetRechargeAmount)
			{
				Utils.PlayParticles(this.canCollectEffect);
				GreyUtility.Normal(this.closedBox);
			}
			else
			{
				Utils.StopParticles(this.canCollectEffect, true);
				GreyUtility.Grey(this.closedBox);
			}
			this.boxTargetCount.text = Utils.FormatThousands(rebateRewards.TargetRechargeAmount.ToString());
		}
	}
}
