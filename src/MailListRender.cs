using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// One row of the mail list: subject, when it came, and marks for unread, favourite and an
/// attachment still to collect, with a tick box. Ticking it flips data.isSelected and tells the
/// list through EditorClick. The row is named by its mail's id ("Mail_" + id); tapping it opens
/// the mail in the popup of its type and marks it read.
/// </summary>
public class MailListRender : MonoBehaviour
{
	/// <summary>The popup that shows a mail of each type; a system mail of another type is a plain system mail.</summary>
	static readonly Dictionary<MailType, string> popups = new Dictionary<MailType, string>
	{
		{ MailType.MAIL_TYPE_SYSTEM_NOTICE, "Mail/SystemMailPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_VERSION, "Mail/UpdateMailPopup" },
		{ MailType.MAIL_TYPE_PERSONAL_ACHIEVEMENT_REWARD, "Mail/PersonalAchievementMailPopup" },
		{ MailType.MAIL_TYPE_DISASTROUS_REPORT, "Mail/TroopHeavyHeartMailPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_ALLIANCE_BOSS_REWARD, "Mail/AllianceBossRewardsMailPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_KINGS_START, "Mail/AnnKingArenaOpenCloseMailPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_START, "Mail/AnnKingArenaOpenCloseMailPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_ANNIVERSARY_END, "Mail/AnnKingArenaOpenCloseMailPopup" },
		{ MailType.MAIL_TYPE_WORLD_BOSS_START, "Mail/AnnKingArenaOpenCloseMailPopup" },
		{ MailType.MAIL_TYPE_PVP_BATTLE_REPORT, "Mail/AllianceMailPopup" },
		{ MailType.MAIL_TYPE_RALLY_BATTLE_REPORT, "Mail/AllianceMailPopup" },
		{ MailType.MAIL_TYPE_PVP_SCOUT_REPORT, "ScoutReportPopup" },
		{ MailType.MAIL_TYPE_PVE_BATTLE_REPORT, "Report/MonsterReportPopup" },
		{ MailType.MAIL_TYPE_KINGDOM_BOSS_BATTLE_REPORT, "Report/KingdomBossReportPopup" },
		{ MailType.MAIL_TYPE_KNIGHT_REPORT, "Report/FallenKnightReportPopup" },
		{ MailType.MAIL_TYPE_GVE_BATTLE_REPORT, "Report/AllianceBossReportPopup" },
		{ MailType.MAIL_TYPE_ALLIANCE_BOSS_FINISH, "Mail/AllianceBossResultPopup" },
		{ MailType.MAIL_TYPE_GATHERING_REPORT, "Report/OtherReportPopup" },
		{ MailType.MAIL_TYPE_PVP_BE_SCOUTED_REPORT, "Report/OtherReportPopup" },
		{ MailType.MAIL_TYPE_ALLIANCE_AC_NOTICE, "Report/OtherReportPopup" },
		{ MailType.MAIL_TYPE_VALHALLA_ALLIANCE_CELEBRATION, "Report/OtherReportPopup" },
		{ MailType.MAIL_TYPE_DRAGON_PHANTOM_EXPIRED, "Report/OtherReportPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_VIP_TRY, "Mail/FresherRewardsPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_FRESHER_ITEMS, "Mail/FresherRewardsPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_PAYMENT_DAILY_PACKAGE_WITH_SUBSCRIPTION_SUCCESS, "Mail/IAPDailySuccessPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_PAYMENT_DAILY_PACKAGE_NO_SUBSCRIPTION_SUCCESS, "Mail/IAPDailySuccessPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_PAYMENT_PACKAGE_SUCCESS, "Mail/IAPSuccessPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_PAYMENT_GOLD_SUCCESS, "Mail/IAPSuccessPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_AUCTION_NORMAL, "Mail/AuctionRewardsPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_AUCTION_HIDDEN, "Mail/AuctionRewardsPopup" },
		{ MailType.MAIL_TYPE_SYSTEM_INTEGRAL_REWARD, "Mail/ActivityRewardsPopup" },
		{ MailType.MAIL_TYPE_ALLIANCE_TRADE_ARRIVED, "Mail/AllianceTradePopup" },
		{ MailType.MAIL_TYPE_ALLIANCE_TELEPORT, "Mail/TeleportInvitePopup" },
		{ MailType.MAIL_TYPE_ALLIANCE_SYS_INVITE_TELEPORT, "Mail/SystemTeleportInvitePopup" },
		{ MailType.MAIL_TYPE_ALLIANCE_SACRIFICE_COMPLATE, "AllianceSacrificePopup" },
		{ MailType.MAIL_TYPE_ALLIANCE_SACRIFICE_FAILED, "AllianceSacrificePopup" },
	};

	/// <summary>The popups that read the report itself, the mail's "data", rather than the whole mail.</summary>
	static readonly List<string> reportReaders = new List<string>
	{
		"ScoutReportPopup", "Mail/AllianceBossRewardsMailPopup", "Report/AllianceBossReportPopup", "Mail/AllianceBossResultPopup",
		"Report/KingdomBossReportPopup"
	};

	public UILabel subjectLabel;
	public UILabel timeLabel;
	public GameObject unreadMark;
	public GameObject favoriteMark;
	public GameObject attachmentMark;
	public UIToggle selectToggle;

	[HideInInspector]
	public MailController controller;

	public MailRenderData data;

	public Action<MailRenderData> EditorClick;

	public AbstractMailEntry mail { get; private set; }

	public bool Selected
	{
		get { return data != null && data.isSelected; }
		set
		{
			if (data != null)
				data.isSelected = value;
			selectToggle.value = value;
		}
	}

	public void SetMailEntry(AbstractMailEntry entry)
	{
		mail = entry;
		if (entry != null)
			name = "Mail_" + entry.mailID;
		if (data != null)
			data.mail = entry;
		Refresh();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		Refresh();
	}

	/// <summary>
	/// Shows the mail's current state; a row without a mail is left as it is.
	/// </summary>
	public void Refresh()
	{
		if (mail == null)
			return;
		subjectLabel.text = mail.subject;
		timeLabel.text = Utils.FormatTimeForMail(mail.time);
		NGUITools.SetActive(unreadMark, !mail.isRead);
		NGUITools.SetActive(favoriteMark, mail.isFavorite);
		NGUITools.SetActive(attachmentMark, mail.CanReceiveAttachment());
		selectToggle.value = Selected;
	}

	public void OnSelectClick()
	{
		Selected = !Selected;
		if (EditorClick != null)
			EditorClick(data);
	}

	/// <summary>Opens the mail in its popup and marks it read; a mail no popup shows is left as it is.</summary>
	public void OnClick()
	{
		if (mail == null)
			return;
		string popup;
		if (!popups.TryGetValue(mail.type, out popup))
		{
			if (!(mail is SystemMessage))
				return;
			popup = "Mail/SystemMailPopup";
		}
		Hashtable hashtable = reportReaders.Contains(popup) ? mail.data["data"] as Hashtable : mail.data;
		UIManager.inst.OpenPopup(popup, new BaseReportPopup.Parameter { mail = mail, hashtable = hashtable });
		controller.MarkMailAsRead((int)mail.category, new List<AbstractMailEntry> { mail }, true, true);
	}
}
