/*
 * Shows one top-up rebate tier: one button out of recharge, collect and collected, up to
 * rewardsInfo.Length reward icons with counts, and a description built from the tier's step and
 * target amount. SetData stores the tier and calls UpdateUI. UpdateUI compares the target with the
 * recharged amount held in the shared GloryCallbackActivityPayload. Collecting sends the step to
 * the server and decodes the reply into that shared recharge data. It then notifies
 * OnCollectHandler, plays the collection animation and calls UpdateUI again. Press-down and
 * release on a reward slot start and stop a delayed item tip, and a full press shows it at once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

/// <summary>
/// Component for a single rebate tier row; every value it shows is read from the last tier given to
/// SetData.
/// </summary>
public class CallbackRebateRewardsSlotItemRenderer : MonoBehaviour
{
    /// <summary>
    /// One inspector-wired reward slot; the parent of itemTexture acts as the slot root that is
    /// shown or hidden.
    /// </summary>
    [Serializable]
    public class ItemInfo
    {
        public UITexture backgroud;
        public Transform border;
        public UITexture itemTexture;
        public UILabel itemCount;
        public GameObject itemEffect;
    }

    /// <summary>
    /// Design aspect ratio; screens narrower than this scale particle effects down in proportion,
    /// wider ones keep scale 1.
    /// </summary>
    private const float DEFAULT_DESIGN_RATIO = 1.7777778f;
    private const float tipPositionOffset = 282f;

    public UILabel slotItemDesc;

    public UIButton rechargeBtn;
    public UIButton collectBtn;
    public UIButton collectedBtn;

    public UILabel tipName;
    public UILabel tipDetails;

    public ItemInfo[] rewardsInfo;

    public Action OnCollectHandler;
    public Action OnItemClickHandler;

    private RebateByRechargeRewards rebateRewards;

    public void SetData(RebateByRechargeRewards rebateRewards)
    {
        this.rebateRewards = rebateRewards;

        UpdateUI();
    }
    
    /// <summary>
    /// Without a tier nothing is touched, so the row keeps whatever it last showed.
    /// </summary>
    private void UpdateUI()
    {
        if(rebateRewards == null)
        {
            return;
        }

        // Exactly one of the three buttons ends up active. Rebated wins first, then a reached
        // target enables collect, and otherwise recharge shows. For a target of 300, recharged
        // amounts of 300 or more give collect and 299 gives recharge.
        if(rebateRewards.Rebated)
        {
            NGUITools.SetActive(rechargeBtn.gameObject, false);
            NGUITools.SetActive(collectBtn.gameObject, false);
            NGUITools.SetActive(collectedBtn.gameObject, true);
        }
        else if(GloryCallbackActivityPayload.Instance.RechargeCallbackData.RechargedAmount >= rebateRewards.TargetRechargeAmount)
        {
            NGUITools.SetActive(rechargeBtn.gameObject, false);
            NGUITools.SetActive(collectBtn.gameObject, true);
            NGUITools.SetActive(collectedBtn.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(rechargeBtn.gameObject, true);
            NGUITools.SetActive(collectBtn.gameObject, false);
            NGUITools.SetActive(collectedBtn.gameObject, false);
        }

        for (int i = 0; i < rewardsInfo.Length; ++i)
        {
            // Each slot starts hidden so that slots beyond the reward list or with null entries
            // stay hidden.
            NGUITools.SetActive(rewardsInfo[i].itemTexture.transform.parent.gameObject, false);

            if (i >= rebateRewards.rewardItemInfoList.Count)
                continue;

            var rewardItem = rebateRewards.rewardItemInfoList[i];
            if (rewardItem == null)
                continue;
            rewardsInfo[i].itemCount.text = rewardItem.rewardItemCount.ToString();

            var itemInfo = ConfigManager.inst.DB_Items.GetItem (rewardItem.rewardItemId);
            // An item missing from the item table keeps its count but gets the plain background
            // and no icon.
            if (itemInfo != null)
            {
                BuilderFactory.Instance.HandyBuild(rewardsInfo[i].itemTexture, itemInfo.ImagePath, null);
                Utils.SetItemBackground(rewardsInfo[i].backgroud, itemInfo.internalId);
            }
            else
            {
                Utils.SetItemNormalBackground(rewardsInfo[i].backgroud);
            }
            NGUITools.SetActive(rewardsInfo[i].itemTexture.transform.parent.gameObject, true);

            // Effects are turned on for items with one and turned off for items without one.
            if (rewardItem.hasSpecialEffect)
            {
                NGUITools.SetActive(rewardsInfo[i].itemEffect, true);
                UpdateParticleScale(rewardsInfo[i].itemEffect, rewardsInfo[i].itemTexture);
            }
            else
            {
                NGUITools.SetActive(rewardsInfo[i].itemEffect, false);
            }
        }

        // The localized text receives the tier step as the first argument and the target recharge
        // amount as the second.
        slotItemDesc.text = string.Format(Utils.XLAT("event_topup_rewards_reward_description"), rebateRewards.Step, rebateRewards.TargetRechargeAmount);
    }

    public void OnCollectBtnPressed()
    {
        // With no tier the request goes out with an empty table, without a step.
        Hashtable ht = new Hashtable();
        if(rebateRewards != null)
        {
            ht.Add("step", rebateRewards.Step);
        }

        MessageHub.inst.GetPortByAction("CB:gainPaymentReturnRewards").SendRequest (ht, (bool ret, object orgData) => {
            
            Hashtable data = orgData as Hashtable;

            // Nothing happens in the UI when ret is false.
            if (ret)
            {
                // The reply overwrites the shared recharge data before the handler runs, so
                // listeners see the updated amounts. UpdateUI then picks the buttons again.
                GloryCallbackActivityPayload.Instance.RechargeCallbackData.Decode(data);
                
                if(OnCollectHandler != null)
                {
                    OnCollectHandler();
                }

                ShowCollectEffect();
                UpdateUI();
            }
        },true);
    }

    public void OnRechargeBtnPressed()
    {
        // Logs the click under this GameObject's name, then opens the store with no parameter.
        OperationTrace.TraceClickGetMoreButton(this.name);

        Utils.ShowIAPStore(null);
    }

    /// <summary>
    /// clickedIndex must be valid for both rewardsInfo and the tier's reward list, because it
    /// indexes both without a range check.
    /// </summary>
    public void OnRewardItemPressDown(int clickedIndex)
    {
        if(rebateRewards != null && rebateRewards.rewardItemInfoList != null)
        {
            var itemInfo = rebateRewards.rewardItemInfoList[clickedIndex];
            if(itemInfo != null)
            {
                var itemData = ConfigManager.inst.DB_Items.GetItem(itemInfo.rewardItemId);
                if (itemData != null)
                {
                    // Shows the tip after a delay, anchored on the slot border; OnRewardItemRelese
                    // stops it if the press ends first.
                    Utils.DelayShowTip(itemData.internalId, rewardsInfo[clickedIndex].border);
                }
            }
        }
    }

    public void OnRewardItemRelese()
    {
        Utils.StopShowItemTip();
    }

    /// <summary>
    /// The click handler runs before the tip, even when no tier or item data exists.
    /// </summary>
    public void OnRewardItemPressed(int clickedIndex)
    {
        if(OnItemClickHandler != null)
        {
            OnItemClickHandler();
        }

        if (rebateRewards != null && rebateRewards.rewardItemInfoList != null)
        {
            var itemInfo = rebateRewards.rewardItemInfoList[clickedIndex];
            if (itemInfo != null)
            {
                var itemData = ConfigManager.inst.DB_Items.GetItem(itemInfo.rewardItemId);
                if (itemData != null)
                {
                    Utils.ShowItemTip(itemData.internalId, rewardsInfo[clickedIndex].border);
                }
            }
        }
    }

    private void ShowItemTips(int index)
    {
        Vector3 universalPos = rewardsInfo[index].itemTexture.transform.parent.localPosition;

        tipName.transform.parent.localPosition = new Vector3(universalPos.x + tipPositionOffset, universalPos.y, universalPos.z);

        NGUITools.SetActive(tipName.transform.parent.gameObject, true);

        StopCoroutine("HideItemTips");
        StartCoroutine("HideItemTips");
    }

    IEnumerator HideItemTips()
    {
        yield return new WaitForSeconds(3f);
        NGUITools.SetActive(tipName.transform.parent.gameObject, false);
    }

    /// <summary>
    /// Returns the horizontal scale for effects. For a 4:3 screen, ratio 1.3333 divided by the
    /// design ratio 1.7778 gives 0.75. Anything at or above the design ratio returns 1.
    /// </summary>
    private float AdjustResolution()
    {
        float ratio = Screen.width * 1f / Screen.height;
        float resolutionXScale = ratio / DEFAULT_DESIGN_RATIO;
        
        if (ratio >= DEFAULT_DESIGN_RATIO)
        {
            resolutionXScale = 1f;
        }

        return resolutionXScale;
    }

    private void UpdateParticleScale(GameObject obj, UIWidget refer)
    {
        float resolutionXScale = AdjustResolution();

        // Moves the effect along x by reference width times (scale − 1) divided by the design
        // ratio. For a width of 100 at scale 0.75 that is −25/1.7778 ≈ −14.06; at scale 1 the
        // offset is 0.
        obj.transform.localPosition = new Vector3(refer.width * (resolutionXScale - 1f) / DEFAULT_DESIGN_RATIO, obj.transform.localPosition.y, obj.transform.localPosition.z);
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = new Vector3(resolutionXScale, resolutionXScale, resolutionXScale);

        // When a ParticleScaler is present it gets the same factor and also scales the GameObject.
        var particleScaler = obj.GetComponent<ParticleScaler>();
        if (particleScaler != null)
        {
            particleScaler.particleScale = resolutionXScale;
            particleScaler.alsoScaleGameobject = true;
        }
    }

    private void ShowCollectEffect()
    {
        if(rebateRewards == null)
        {
            return;
        }

        // Clearing first keeps items from an earlier collection out of this animation.
        RewardsCollectionAnimator.Instance.Clear();

        for(int i = 0; i < rebateRewards.rewardItemInfoList.Count; ++i)
        {
            var itemInfo = rebateRewards.rewardItemInfoList[i];
            if(itemInfo != null)
            {
                var item = ConfigManager.inst.DB_Items.GetItem(itemInfo.rewardItemId);
                if (item == null)
                    continue;
                // Each non-null reward found in the item table becomes an animation entry with
                // its count and its item image path.
                var itemRewardInfoData = new ItemRewardInfo.Data();

                itemRewardInfoData.count = itemInfo.rewardItemCount;
                itemRewardInfoData.icon = item.ImagePath;
                RewardsCollectionAnimator.Instance.items.Add(itemRewardInfoData);
            }
        }

        RewardsCollectionAnimator.Instance.CollectItems(true);
    }
}
