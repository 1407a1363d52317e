/*
 * Mail popup for event rewards. Each time it is shown, it fills the mail body, winner header and
 * reward list, sizes the background to the rewards and enables the claim button unless the
 * attachment was already received. Claiming sends the attachment request, and the button turns off
 * only when the server confirms.
 */
using UI;
using UnityEngine;

public class ActivityRewardsPopup : BaseReportPopup {
    public UILabel content;
    public RewardItemComponent ric;
    public GameObject itemsGroup;
    public UISprite bg;
    public GameObject btnCollection;

    private void Init() {
        content.text = param.mail.GetBodyString();
        BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_winner", null);
        ric.FeedData(AnalyzeCollectedRewards());
        ArrangeLayout();
        UpdateBtnState();
    }

    /// <summary>
    /// The background height follows the reward group plus 25 pixels of padding. Example: bounds
    /// 180.6 tall give 180 + 25 = 205.
    /// </summary>
    private void ArrangeLayout()
    {
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(itemsGroup.transform);
        float height = bounds.size.y;
        bg.height = (int)height + 25;
    }

    private void CollectRewards() {
        CollectRewardsBase();
    }

    private void UpdateBtnState() {
        if (param.mail.attachment_status == (int)AttachmentStatus.Received)
        {
            btnCollection.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            btnCollection.GetComponent<UIButton>().isEnabled = true;
        }
    }

    public void OnClaimRewardClicked() {
        CollectRewards();
	    AudioManager.Instance.PlaySound("sfx_mail_reward", false);
		// The attachment is claimed with the mail's category and id; the result arrives in
		// GainAttachmentCallBack.
		PlayerData.inst.mail.API.GainAttachment((int)maildata.category, param.mail.mailID, GainAttachmentCallBack);
    }

	/// <summary>
	/// A failed claim changes nothing, so the button stays enabled for another try.
	/// </summary>
	private void GainAttachmentCallBack(bool ok ,object obj)
	{
	    if (ok)
	    {
	        param.mail.attachment_status = (int) AttachmentStatus.Received;
            UpdateBtnState();
	    }
	}

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        Init();
    }

    public override void OnHide(UIControler.UIParameter orgParam) {
        base.OnHide(orgParam);
    }
}
