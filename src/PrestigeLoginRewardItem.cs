/*
 * Renders one login-day reward of the returning-player event: a day title, a claimed marker and an
 * icon tint that shows whether the reward can be claimed. SetData works out the claimed and
 * claimable state once from the shared callback-user data. A click opens the reward preview popup,
 * and the popup's claim callback sends the claim through the shared payload and plays the collect
 * animation.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using UI;

public class PrestigeLoginRewardItem : MonoBehaviour {
    [SerializeField]
    private UITexture _textureIcon;
    [SerializeField]
    UILabel _labelTitle;
    [SerializeField]
    private GameObject _rootClaimed;

    /// <summary>
    /// Cached from the last SetData and not refreshed until SetData runs again.
    /// </summary>
    private bool _claimed;
    private bool _canClaim;
    private ReturnLoginRewardInfo _rewardInfo;

    public void SetData(ReturnLoginRewardInfo rewardInfo)
    {
        // The reward is stored before the null check, so OnClicked still has it even when user
        // data is missing.
        _rewardInfo = rewardInfo;

        var callbackUserData = GloryCallbackActivityPayload.Instance.CallbackUser;
        if (callbackUserData == null)
        {
            Debug.LogError("call back user data should not be null.");
            return;
        }

        _claimed = callbackUserData.HaveClaimedLoginReward(rewardInfo);
        var dic = new Dictionary<string, string>() { { "0", _rewardInfo.day.ToString() } };
        // Fills placeholder "0" of the day status text with the reward's day.
        _labelTitle.text = ScriptLocalization.GetWithPara("event_return_day_status",dic,true);
        _rootClaimed.SetActive(_claimed);
        _canClaim = callbackUserData.CanClaimLoginReward(_rewardInfo);
        // White marks a claimable reward; anything else is tinted blue.
        if (_canClaim)
        {
            _textureIcon.color = Color.white;
        }
        else
        {
            _textureIcon.color = Color.blue;
        }
    }

    public void OnClicked()
    {
        Debug.Log("OnClicked");
        var callbackUserData = GloryCallbackActivityPayload.Instance.CallbackUser;
        if (callbackUserData == null)
        {
            Debug.LogError("call back user data should not be null.");
            return;
        }
        var parameter = new RewardPreviewPopup.Parameter();
        parameter.Title = ScriptLocalization.Get("event_return_login_amount_title");
        parameter.AllReward = _rewardInfo.rewards.GetRewards();
        parameter.ClaimCallbackHandler = OnClaimCallback;
        // The Reason differs by state: a two-space string once claimed, the low-amount text when
        // not yet claimable, and an empty string when claimable.
        if (_claimed)
        {
            parameter.Reason = @"  ";
        }
        else
        {
            if (!_canClaim)
            {
                parameter.Reason = ScriptLocalization.Get("event_return_login_amount_low_description");
            }
            else
            {
                parameter.Reason = string.Empty;
            }
        }
        UIManager.inst.OpenPopup("RewardPreviewPopup", parameter);
    }

    public void OnClaimCallback()
    {
        // When the payload reports claiming is not possible, a toast is shown and no request is
        // sent.
        if (!GloryCallbackActivityPayload.Instance.CanClaimReturnRewards)
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("exception_4200030"));
            return;
        }
        // The completion callback is empty and the animation starts at once, without waiting for
        // the server reply.
        GloryCallbackActivityPayload.Instance.ClaimCallballUserLoginReward(_rewardInfo.internalId, () =>
        {
        });
        Utils.PlayCollectRewardAnimation(_rewardInfo.rewards.GetRewards());
    }


}
