/*
 * A system mail popup whose claim button can first ask for a client update: while the attachment
 * is claimable and the current version is below targetVersion, the button opens NetApi's update
 * URL instead of claiming.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 更新邮件
/// </summary>
public class UpdateMailPopup : SystemMailPopup
{
    public UILabel receiveBtnLabel;

    private List<RewardRender> renders = new List<RewardRender>();

    public override void UpdateReceiveTime()
    {
        // Cleared on every call before a branch adds its handler, so at most one handler is bound
        // afterwards.
        receiveBtn.onClick.Clear();

        if (systemMessage.attachment_status == 2)
        {
            receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_received");
            receiveBtnLabel.text = Utils.XLAT("mail_notice_uppercase_receive_button");
            receiveBtn.isEnabled = false;
            CancelInvoke();
        }
        else if (systemMessage.AttachmentExpirationLeftTime > 0)
        {
            receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_time_remaining") + Utils.ConvertSecsToString(systemMessage.AttachmentExpirationLeftTime);

            // This comparison decides the button's role on every call, so the same button switches
            // between updating and claiming.
            if (systemMessage.GetCurrentVersion() < systemMessage.targetVersion)
            {
                receiveBtn.isEnabled = true;
                receiveBtnLabel.text = Utils.XLAT("mail_uppercase_update_button");
                receiveBtn.onClick.Add(new EventDelegate(HandleUpdateBtnClick));
            }
            else
            {
                receiveBtnLabel.text = Utils.XLAT("mail_notice_uppercase_receive_button");
                receiveBtn.onClick.Add(new EventDelegate(HandleReceiveBtnClick));  
            }
        }
        else
        {
            receiveBtnLabel.text = Utils.XLAT("mail_notice_uppercase_receive_button");
            receiveTimeLabel.text = Utils.XLAT("mail_notice_reward_expired");
            receiveBtn.isEnabled = false;
            CancelInvoke();
        }
    }

    protected override void AddEventHandlers()
    {
        contactBtn.onClick.Add(new EventDelegate(HandleContactBtnClick));
        rewardsTable.onReposition += HandleRewardsTableReposition;
        rewardsContentTable.onReposition += HandleRewardsContentTableReposition;
    }

    private void HandleUpdateBtnClick()
    {
        // Does nothing when UpdateURL is null or empty.
        if (!string.IsNullOrEmpty(NetApi.inst.UpdateURL))
        {
            Application.OpenURL(NetApi.inst.UpdateURL);
        }
    }
}
