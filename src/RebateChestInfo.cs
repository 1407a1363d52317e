/*
 * Chest node on the rebate progress bar. It shows an open or closed box depending on whether the
 * tier was collected. When the tier is reached but not collected, it plays the can-collect
 * particles and un-greys the closed box. It also shows the tier's target amount.
 */
using UnityEngine;

public class RebateChestInfo : MonoBehaviour
{
    public GameObject openedBox;
    public GameObject closedBox;
    public GameObject canCollectEffect;
    public UISprite borderPrefab;
    public UILabel boxTargetCount;

    public void SetData(RebateByRechargeRewards rebateRewards)
    {
        // A null tier leaves every widget as it was.
        if (rebateRewards != null)
        {
            if (rebateRewards.Rebated)
            {
                NGUITools.SetActive(openedBox, true);
                NGUITools.SetActive(closedBox, false);
            }
            else
            {
                NGUITools.SetActive(openedBox, false);
                NGUITools.SetActive(closedBox, true);
            }

            // Compares against the singleton's current total, so the chest only changes when
            // SetData is called again after data updates.
            if (!rebateRewards.Rebated && RebateByRechargePayload.Instance.RechargedAmount >= rebateRewards.TargetRechargeAmount)
            {
                Utils.PlayParticles(canCollectEffect);
                GreyUtility.Normal(closedBox);
            }
            else
            {
                Utils.StopParticles(canCollectEffect, true);
                GreyUtility.Grey(closedBox);
            }

            boxTargetCount.text = Utils.FormatThousands(rebateRewards.TargetRechargeAmount.ToString());
        }
    }
}
