/*
 * Mail popup for an auction win, with Init run on each OnShow. It sets the header texture, then,
 * if the mail has an attachment, lists the collected rewards and shows the icon of the first item
 * in it. Without an attachment both reward views are hidden.
 */
using System.Collections;
using UnityEngine;
using UI;
using System.Linq;
using Pathfinding.Serialization.JsonFx;

public class AuctionRewardsPopup : BaseReportPopup
{
	public RewardItemComponent ric;
	public ItemIconRenderer itemIconRender;

	private void Init()
	{
		BuilderFactory.Instance.HandyBuild(headerTexture, "Texture/GUI_Textures/mail_auction_winner", null, true, true, string.Empty);
		Hashtable attachment = param.mail.data["attachment"] as Hashtable;
		if (attachment == null)
		{
			ric.gameObject.SetActive(false);
			itemIconRender.gameObject.SetActive(false);
			return;
		}
		IconListComponentData cpd = AnalyzeCollectedRewards();
		ric.FeedData(cpd);

		// The attachment goes through JSON to become a typed RewardData. Its first item key
		// becomes an int id through UpdateData. rd.item needs at least one entry, since First
		// throws on an empty sequence.
		string rds = Utils.Object2Json(attachment);
		RewardData rd = JsonReader.Deserialize<RewardData>(rds);
		int itemID = 0;
		DB.DatabaseTools.UpdateData(rd.item.First().Key, ref itemID);
		itemIconRender.SetData(itemID, string.Empty);
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Init();
	}	
}
