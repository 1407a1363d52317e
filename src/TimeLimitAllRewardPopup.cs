/*
 * All rank rewards of a time-limit event: those of the current round's ranking, or
 * (isTotalReward) those of the overall ranking. Each rank range gets a header row and one icon
 * per reward item; an icon shows the item's tip on press or click.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeLimitAllRewardPopup : UI.Popup
{
	public class Parameter : PopupParameter
	{
		public bool isTotalReward;
		public string subTitleString;
		public ActivityBaseData data;
	}

	public UILabel subTitle;
	public UITable table;
	public UIScrollView scrollView;
	public UILabel rankTemplate;
	public Icon iconTemplate;

	private Parameter param;
	private List<GameObject> rows = new List<GameObject>();

	public override void OnShow(UI.UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		param = orgParam as Parameter;
		UpdateUI();
	}

	public override void OnHide(UI.UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		ClearData();
	}

	/// <summary>
	/// Stage rewards are keyed by the current round's sub config id, which is 0 when the event data
	/// is not a RoundActivityData; total rewards are keyed by that sub config's main event id, or
	/// by the event's own ActivityId when no sub config is found for the id.
	/// </summary>
	private List<ActivityRankRewardInfo> GetRewards()
	{
		RoundActivityData roundData = param.data as RoundActivityData;
		long subId = roundData != null ? roundData.CurrentRound.ActivitySubConfigID : 0;
		if (!param.isTotalReward)
			return ConfigManager.inst.DB_ActivityRankReward.GetStageRankRewards(subId);
		ActivityMainSubInfo subInfo = ConfigManager.inst.DB_ActivityMainSub.GetData(subId);
		long mainId = subInfo != null ? subInfo.ActivityMainID : param.data.ActivityId;
		return ConfigManager.inst.DB_ActivityRankReward.GetTotalRankRewards(mainId);
	}

	private void UpdateUI()
	{
		// Clears first so that showing the popup again rebuilds the rows instead of adding to the
		// old ones.
		ClearData();
		subTitle.text = param.subTitleString;
		List<ActivityRankRewardInfo> rewards = GetRewards();
		for (int i = 0; i < rewards.Count; i++)
		{
			ActivityRankRewardInfo info = rewards[i];
			GameObject header = NGUITools.AddChild(table.gameObject, rankTemplate.gameObject);
			header.SetActive(true);
			// A range of one rank shows a single number, and a wider range shows both ends:
			// MinRank 4 and MaxRank 10 give "4-10", while 1 and 1 give "1".
			string rank = info.MinRank == info.MaxRank ? info.MinRank.ToString() : info.MinRank + "-" + info.MaxRank;
			header.GetComponent<UILabel>().text = string.Format(Utils.XLAT("event_rank_num"), rank);
			rows.Add(header);

			List<Reward.RewardsValuePair> items = info.Rewards.GetRewards();
			for (int j = 0; j < items.Count; j++)
			{
				ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(items[j].internalID);
				// Rewards missing from the item table get no icon, so a rank header can stand with
				// no icons below it.
				if (item == null)
					continue;
				GameObject obj = NGUITools.AddChild(table.gameObject, iconTemplate.gameObject);
				obj.SetActive(true);
				Icon icon = obj.GetComponent<Icon>();
				IconData iconData = new IconData(item.ImagePath, new string[2] { item.LocName, "X" + items[j].value });
				// The item id goes into Data so that the click and press handlers can read it back
				// to show that item's tip.
				iconData.Data = item.internalId;
				icon.FeedData(iconData);
				icon.OnIconClickDelegate = OnIconClick;
				icon.OnIconPressDelegate = OnIconPress;
				icon.OnIconRelaseDelegate = OnIconRelease;
				rows.Add(obj);
			}
		}
		// Laid out once, after every header and icon is added, then scrolled back to the top.
		table.repositionNow = true;
		table.Reposition();
		scrollView.ResetPosition();
	}

	private void ClearData()
	{
		for (int i = 0; i < rows.Count; i++)
		{
			// Destroy only takes effect at the end of the frame, so each row is detached first to
			// leave the table at once.
			rows[i].transform.parent = null;
			Object.Destroy(rows[i]);
		}
		rows.Clear();
	}

	private void OnIconClick(Icon icon)
	{
		Utils.ShowItemTip((long)(icon.data as IconData).Data, icon.mBorder);
	}

	private void OnIconPress(Icon icon)
	{
		// Pressing starts a delayed tip, and releasing stops it.
		Utils.DelayShowTip((long)(icon.data as IconData).Data, icon.mBorder);
	}

	private void OnIconRelease(Icon icon)
	{
		Utils.StopShowItemTip();
	}

	public void OnCloseBtnPressed()
	{
		UI.UIManager.inst.ClosePopup(ID);
	}
}
