/*
 * Renders one activity-score reward of the returning-player event: a score progress label, a claim
 * button with its caption, a claimed marker and an icon tint. SetData reads the claimed state, the
 * claimable state and the current score from the shared callback-user data. The claim button and
 * the preview popup's claim callback both go through OnButtonClaimClicked, which checks the
 * payload's gate before sending the claim and playing the collect animation.
 */
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using UI;

public class PrestigeScoreRewardItem : MonoBehaviour {
    [SerializeField]
    private UITexture _textureIcon;
    [SerializeField]
    UILabel _labelScore;
    [SerializeField]
    UILabel _labelRewardName;
    [SerializeField]
    UILabel _labelRewardDescription;

    [SerializeField]
    UIButton _buttonClaim;
    [SerializeField]
    UILabel _labelClaimCaption;

    [SerializeField]
    private GameObject _rootClaimed;

    private ReturnDailyActiveRewardInfo _rewardInfo;

    /// <summary>
    /// Only the claimed flag is cached; the claimable state is asked for again in OnIconClicked.
    /// </summary>
    private bool _claimed;

    public void SetData(ReturnDailyActiveRewardInfo rewardInfo)
    {
        _rewardInfo = rewardInfo;

        var callbackUserData = GloryCallbackActivityPayload.Instance.CallbackUser;
        if (callbackUserData == null)
        {
            Debug.LogError("call back user data should not be null.");
            return;
        }

        _claimed = callbackUserData.HaveClaimedScoreReward(rewardInfo);
        // This is overwritten just below; the caption still follows the claimed state alone.
        _buttonClaim.isEnabled = !_claimed;
        _labelClaimCaption.text = !_claimed ? ScriptLocalization.Get("id_uppercase_claim") : ScriptLocalization.Get("id_uppercase_collected");

        _rootClaimed.SetActive(_claimed);
        var canClaim = callbackUserData.CanClaimScoreReward(_rewardInfo);
        // After this step the button is enabled only when the reward is unclaimed and claimable.
        if (!_claimed && canClaim)
        {
            _buttonClaim.isEnabled = true;
        }
        else
        {
            _buttonClaim.isEnabled = false;
        }
        if (canClaim)
        {
            _textureIcon.color = Color.white;
        }
        else
        {
            _textureIcon.color = Color.blue;
        }

        var score = callbackUserData.Score;
        // Progress is capped at the target. With a target of 500, a score of 620 shows "500/500"
        // in the reached colour and a score of 120 shows "120/500" in the grey one.
        if (score >= rewardInfo.score)
        {
            _labelScore.text = string.Format("[00ff00]{0}/{1}[-]", rewardInfo.score, rewardInfo.score);
        }
        else
        {
            _labelScore.text = string.Format("[999999]{0}/{1}[-]", score, rewardInfo.score);
        }
        _labelRewardName.text = ScriptLocalization.Get("event_activation_rewards_title");
        // Both placeholders receive the target score, not the player's current score.
        var dic = new Dictionary<string, string>() { { "0", rewardInfo.score.ToString() }, { "1",  rewardInfo.score.ToString() } };
        _labelRewardDescription.text = ScriptLocalization.GetWithPara("event_return_activation_rewards_reached_status", dic, true);
    }

    public void OnButtonClaimClicked()
    {
        Debug.Log("OnButtonClaimClicked");
        if (!GloryCallbackActivityPayload.Instance.CanClaimReturnRewards)
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("exception_4200030"));
            return;
        }

        // The completion callback is empty, and the animation plays before any reply arrives.
        GloryCallbackActivityPayload.Instance.ClaimActiveReward(_rewardInfo.internalId, () =>
        {
        });
        Utils.PlayCollectRewardAnimation(_rewardInfo.rewards.GetRewards());
    }

    public void OnIconClicked()
    {
        Debug.Log("OnIconClicked");
        var callbackUserData = GloryCallbackActivityPayload.Instance.CallbackUser;
        if (callbackUserData == null)
        {
            Debug.LogError("call back user data should not be null.");
            return;
        }
        var parameter = new RewardPreviewPopup.Parameter();
        parameter.Title = ScriptLocalization.Get("event_prestige_activation_name");
        parameter.AllReward = _rewardInfo.rewards.GetRewards();
        parameter.ClaimCallbackHandler = OnButtonClaimClicked;
        if (_claimed)
        {
            parameter.Reason = @"  ";
        }
        else
        {
            // Asks for claimability again here rather than using state from SetData; when not
            // claimable, the reason names the required score.
            if (!callbackUserData.CanClaimScoreReward(_rewardInfo))
            {
                parameter.Reason = ScriptLocalization.GetWithPara("event_returned_points_needed_description", new Dictionary<string, string>() { { "0", _rewardInfo.score.ToString() } }, true); 
            }
            else
            {
                parameter.Reason = string.Empty;
            }
        }
        UIManager.inst.OpenPopup("RewardPreviewPopup", parameter);
    }
}
