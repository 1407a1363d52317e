/*
 * Shows a newcomer reward mail without any combatant details. Init fills the body, the header, the
 * reward list and a type-specific description, then matches the claim button to the mail's
 * attachment status. A claim plays the collection animation from the attachment's items at once.
 * It then asks the mail API for the attachment and disables the button only after the server
 * confirms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Pathfinding.Serialization.JsonFx;
using DB;
using UI;

/// <summary>
/// Just show reward, NO Attackers or Defenders
/// </summary>
public class FresherRewardsPopup : BaseReportPopup
{
    public UILabel content;
    public RewardItemComponent ric;
    public GameObject btnCollection;
    public UILabel description;

    private void Init()
    {

        content.text = param.mail.GetBodyString();
        BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_winner");
        ric.FeedData(AnalyzeCollectedRewards());

        // Only these two mail types get a description; for any other type the label keeps whatever
        // text it had.
        if (maildata.type == MailType.MAIL_TYPE_SYSTEM_VIP_TRY)
        {
            description.text = Utils.XLAT("mail_subject_beginner_vip_description");
        }
        else if (maildata.type == MailType.MAIL_TYPE_SYSTEM_FRESHER_ITEMS)
        {
            description.text = Utils.XLAT("mail_subject_player_rename_description");
        }

        UpdateBtnState();
    }

    private void CollectRewards()
    {
        // The attachment table is round-tripped through JSON to fill RewardData. A mail without an
        // attachment animates nothing.
        Hashtable aHash = this.param.mail.data["attachment"] as Hashtable;
        if (aHash == null)
        {
            return;
        }

        string json = Utils.Object2Json(aHash);
        RewardData rData = JsonReader.Deserialize<RewardData>(json);

        if (rData.item != null)
        {
            RewardsCollectionAnimator.Instance.Clear();
            foreach (KeyValuePair<string, int> kvp in rData.item)
            {
                // Item keys arrive as strings; UpdateData turns each one into the numeric id used
                // for the config lookup.
                long itemID = 0;
                DatabaseTools.UpdateData(kvp.Key, ref itemID);
                int itemCount = kvp.Value;
                ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemID);
                var iiri = new ItemRewardInfo.Data();
                iiri.icon = itemInfo.ImagePath;
                iiri.count = itemCount;
                RewardsCollectionAnimator.Instance.items.Add(iiri);

            }
        }
        // The animation starts before the server has granted the attachment.
        RewardsCollectionAnimator.Instance.CollectItems(false);

    }

    private void UpdateBtnState()
    {
        if (null == btnCollection)
        {
            return;
        }

        // The button is enabled for every attachment state except retrieved.
        if (param.mail.attachment_status == (int)MailManager.MailAttachmentState.MAIL_ATTACHMENT_STATE_RETRIEVED)
        {
            btnCollection.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            btnCollection.GetComponent<UIButton>().isEnabled = true;
        }
    }

    public void OnClaimRewardClicked()
    {
        CollectRewards();
        AudioManager.Instance.PlaySound("sfx_mail_reward", false);
        // Only the success callback marks the attachment retrieved, so after a failed request the
        // button stays enabled for another try.
        PlayerData.inst.mail.API.GainAttachment((int)maildata.category, param.mail.mailID, GainAttachmentCallBack);
    }

    private void GainAttachmentCallBack(bool ok, object obj)
    {
        if (ok)
        {
            param.mail.attachment_status = (int)MailManager.MailAttachmentState.MAIL_ATTACHMENT_STATE_RETRIEVED;
            UpdateBtnState();
        }
    }

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        Init();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
    }
}
