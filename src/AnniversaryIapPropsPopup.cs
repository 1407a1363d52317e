/*
 * Shows the player's event token progress: the gold-to-token rule, the total gold topped up,
 * tokens already received and tokens still claimable. When the claimable count is positive, a
 * claim button replaces the top-up button. Claiming posts to the server through
 * AnniversaryIapPayload, then redraws, plays a collect effect and calls the optional
 * freeClaimedHandler. The top-up button closes this popup and, after a fresh data fetch, opens the
 * main purchase dialog without its close button.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using DB;
using I2.Loc;

public class AnniversaryIapPropsPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public Action freeClaimedHandler;
    }

    public UILabel freeRewardHint;
    public UILabel totalTopupGoldAmount;
    public UILabel collectedItemCount;
    public UILabel remainedItemCount;
    public UIButton topupButton;
    public UIButton topupClaimButton;
    public UITexture freeRewardTexture;
    /// <summary>
    /// Claimable token count taken during the last UpdateUI.
    /// </summary>
    private long _remainedClaim;
    private Action _freeClaimedHandler;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        if (param != null)
        {
            _freeClaimedHandler = param.freeClaimedHandler;
        }

        UpdateUI();
    }

    public void OnCloseBtnPressed()
    {
        UIManager.inst.ClosePopup(ID, null);
    }

    public void OnTopupBtnPressed()
    {
        OnCloseBtnPressed();

        // When the main dialog is already open, pressing top-up only closes this popup.
        if (!UIManager.inst.IsDlgExist("Anniversary/AnniversaryIapMainDlg"))
        {
            AnniversaryIapPayload.Instance.RequestServerData((bool ret, object data) =>
            {
                if (ret)
                {
                    UIManager.inst.OpenDlg("Anniversary/AnniversaryIapMainDlg", new AnniversaryIapMainDlg.Parameter { showCloseButton = false }, true, true, true);
                }
            });
        }
    }

    public void OnTopupClaimBtnPressed()
    {
        CollectReward();
    }

    // collect reward
    private void CollectReward()
    {
        // Read before the request, because a successful reply is decoded into AnnvIapData before
        // this callback runs; the effect therefore shows the amount that was claimable when the
        // button was pressed.
        long propsCount = AnniversaryIapPayload.Instance.AnnvIapData.CanReceivePropsNum;
        AnniversaryIapPayload.Instance.AnnvClaimProps((bool ret, object data) =>
        {
            if (ret)
            {
                // UpdateUI reads the just-decoded data, so the counts and the button state reflect
                // the claim.
                UpdateUI();

                DicePayload.Instance.ShowCollectEffect(AnniversaryIapPayload.Instance.NeedPropsId, (int)propsCount);
                
                if (_freeClaimedHandler != null)
                    _freeClaimedHandler();
            }
        });
    }

    private void UpdateUI()
    {
        Dictionary<string, string> para = new Dictionary<string, string>();
        int payGoldNum = AnniversaryIapPayload.Instance.TopupGoldNumber;
        int payGoldReturnNum = AnniversaryIapPayload.Instance.TopupGoldReturnNumber;
        // Parameters 0 and 1 get the two top-up config values, each 0 when its key is missing.
        para.Add("0", payGoldNum.ToString());
        para.Add("1", payGoldReturnNum.ToString());
        freeRewardHint.text = ScriptLocalization.GetWithPara("event_topup_gold_item_tip", para, true);

        para.Clear();
        para.Add("0", Utils.FormatThousands(AnniversaryIapPayload.Instance.AnnvIapData.PayGoldNum.ToString()));
        totalTopupGoldAmount.text = ScriptLocalization.GetWithPara("event_lucky_draw_gold_topup_num", para, true);

        para.Clear();
        para.Add("0", AnniversaryIapPayload.Instance.AnnvIapData.HaveReceivedPropsNum.ToString());
        collectedItemCount.text = ScriptLocalization.GetWithPara("event_lucky_draw_draws_taken", para, true);

        _remainedClaim = AnniversaryIapPayload.Instance.AnnvIapData.CanReceivePropsNum;
        para.Clear();
        // A negative claimable count is shown as 0.
        para.Add("0", (_remainedClaim > 0 ? _remainedClaim : 0).ToString());
        remainedItemCount.text = ScriptLocalization.GetWithPara("event_lucky_draw_draws_remaining", para, true);

        // Exactly one of the two buttons is visible: the claim button when something is claimable,
        // the top-up button otherwise.
        if (_remainedClaim > 0)
        {
            NGUITools.SetActive(topupButton.gameObject, false);
            NGUITools.SetActive(topupClaimButton.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(topupButton.gameObject, true);
            NGUITools.SetActive(topupClaimButton.gameObject, false);
        }

        BuilderFactory.Instance.HandyBuild(freeRewardTexture, AnniversaryIapPayload.Instance.PropsImagePath, null, true, false, string.Empty);
    }
}
