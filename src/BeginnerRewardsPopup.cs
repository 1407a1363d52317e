/*
 * Mail popup for a reward report, showing the body text, header texture and collected rewards. The
 * claim button is enabled only while the attachment is not yet picked. Claiming first plays the
 * collect animation for the attachment's items, then asks the mail API to gain the attachment.
 * Only a successful callback marks the mail picked and disables the button.
 */
using System.Collections;
using UnityEngine;
using UI;
using Pathfinding.Serialization.JsonFx;

public class BeginnerRewardsPopup : BaseReportPopup
{
	public UILabel content;
	public RewardItemComponent ric;
	public UILabel info;
	public GameObject group;
	public GameObject btnCollection;

	private void Init()
	{
		content.text = param.mail.GetBodyString();
		BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_report_winner", null, true, false, string.Empty);
		SetInfo();
		ric.FeedData(AnalyzeCollectedRewards());
		UpdateBtnState();
	}

	void SetInfo()
	{
		var category = maildata.type;
		switch (category)
		{
			case MailType.MAIL_TYPE_PVE_BATTLE_REPORT:
				break;
		}
	}

	/// <summary>
	/// With no attachment nothing is animated. Otherwise the animator's list is cleared before this
	/// mail's items are added, each with its item image and count.
	/// </summary>
	private void CollectRewards()
	{
		Hashtable attachment = param.mail.data["attachment"] as Hashtable;
		if (attachment == null)
		{
			return;
		}
		string rds = Utils.Object2Json(attachment);
		RewardData rd = JsonReader.Deserialize<RewardData>(rds);
		if (rd.item != null)
		{
			RewardsCollectionAnimator.Instance.Clear();
			foreach (var item in rd.item)
			{
				long itemID = 0L;
				// The item key string is turned into a long item id by UpdateData before the
				// static item lookup.
				DB.DatabaseTools.UpdateData(item.Key, ref itemID);
				int count = item.Value;
				ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemID);
				ItemRewardInfo.Data data = new ItemRewardInfo.Data();
				data.icon = itemStaticInfo.ImagePath;
				data.count = count;
				RewardsCollectionAnimator.Instance.items.Add(data);
			}
		}
		RewardsCollectionAnimator.Instance.CollectItems(false);

	}	

	/// <summary>
	/// The button stays enabled for every status except HaveBeenPicked.
	/// </summary>
	private void UpdateBtnState()
	{
		if (param.mail.attachment_status == (int)Mail.AttachmentStatus.HaveBeenPicked)
			btnCollection.GetComponent<UIButton>().isEnabled = false;
		else
			btnCollection.GetComponent<UIButton>().isEnabled = true;
	}

	/// <summary>
	/// The animation starts before the server replies, and the button state changes only in the
	/// callback.
	/// </summary>
	public void OnClaimRewardClicked()
	{
		CollectRewards();
		PlayerData.inst.mail.API.GainAttachment((int)maildata.category, param.mail.mailID, GainAttachmentCallBack);
	}

	void GainAttachmentCallBack(bool ok, object obj)
	{
		if (ok)
		{
			param.mail.attachment_status = (int)Mail.AttachmentStatus.HaveBeenPicked;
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
