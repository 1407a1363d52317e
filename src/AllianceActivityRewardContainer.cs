/*
 * Builds three stage reward blocks inside one UITable. Refresh looks up the reward row for the
 * current round's config and the alliance level. For each stage, SetData adds a header, a status
 * line comparing the round score with that stage's required score, and one icon per item that has
 * static info. Icons are kept in a list so that Clear can dispose them. Clicking an icon shows an
 * item tip, pressing shows a delayed tip, and releasing hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class AllianceActivityRewardContainer : MonoBehaviour
{
	public UILabel label;
	public UILabel title;
	public GameObject normal;
	public GameObject achieved;

	public GameObject normalItem;
	public GameObject backBgItem;

	public UIScrollView scroll;
	public UITable table;
	public GameObject header;
	public AllianceActivityStepStatus status;

	List<Icon> icons = new List<Icon>();


	/// <summary>
	/// Clones the header prefab and returns the label on its first child, so the prefab needs a
	/// UILabel on child index 0.
	/// </summary>
	UILabel GetHeader()
	{
		var tmp = NGUITools.AddChild(table.gameObject, header);
		tmp.SetActive(true);
		tmp = tmp.transform.GetChild(0).gameObject;
		var component = tmp.GetComponent<UILabel>();
		return component;
	}

	AllianceActivityStepStatus GetStatus()
	{
		var tmp = NGUITools.AddChild(table.gameObject, status.gameObject);
		tmp.SetActive(true);
		var component = tmp.GetComponent<AllianceActivityStepStatus>();
		return component;
	}

	GameObject GetStatus(string name)
	{
		var tmp = NGUITools.AddChild(table.gameObject, status);
		tmp.SetActive(true);
		return tmp;
	}

	/// <summary>
	/// The index is the even position in the items array (0, 2, 4, 6 or 8), so 0 picks backBgItem
	/// and 2 through 8 pick normalItem.
	/// </summary>
	Icon GetIcon(int index)
	{		
		Icon icon = null;
		GameObject item = null;
		item = (index != 0 && index % 2 == 0)? NGUITools.AddChild(table.gameObject, normalItem) : NGUITools.AddChild(table.gameObject, backBgItem);
		icon = item.GetComponent<Icon>();
		icon.OnIconClickDelegate = OnIconClick;
		icon.OnIconPressDelegate = OnIconPress;
		icon.OnIconRelaseDelegate = OnIconRelease;
		item.SetActive(true);
		icons.Add(icon);
		return icon;
	}

	/// <summary>
	/// IconData.Data holds the item internal id set in SetData and is unboxed here as a long.
	/// </summary>
	void OnIconClick(Icon icon)
	{
		var itemTriggerInfo = icon.data as IconData;
		if (itemTriggerInfo != null)
		{
			long ItemInternalId = (long)itemTriggerInfo.Data;
			Utils.ShowItemTip(ItemInternalId, icon.mBorder, 0, 0, 0);
		}
	}

	void OnIconPress(Icon icon)
	{
		var itemTriggerInfo = icon.data as IconData;
		if (itemTriggerInfo != null)
		{
			long ItemInternalId = (long)itemTriggerInfo.Data;
			Utils.DelayShowTip(ItemInternalId, icon.mBorder, 0, 0, 0);
		}
	}

	void OnIconRelease(Icon icon)
	{
		Utils.StopShowItemTip();
	}

	/// <summary>
	/// The data must be both a RoundActivityData and an AllianceActivityData. The table is
	/// repositioned and the scroll reset only after all three stages are added, so the layout takes
	/// in every new row.
	/// </summary>
	public void Refresh(ActivityBaseData data)
	{
		var event_data = data as RoundActivityData;
		var allianceTimeLmimitData = data as AllianceActivityData;
		AllianceActivityReward reward = ConfigManager.inst.DB_AllianceActivityReward.GetCurrentStepReward(event_data.CurrentRound.configId, allianceTimeLmimitData.AllianceLevel);

		SetData (1, event_data.CurrentRoundScore, reward.RequireScore1_1,
			reward.ItemRewardID1_1, reward.ItemRewardValue1_1,
			reward.ItemRewardID1_2, reward.ItemRewardValue1_2,
			reward.ItemRewardID1_3, reward.ItemRewardValue1_3,
			reward.ItemRewardID1_4, reward.ItemRewardValue1_4,
			reward.ItemRewardID1_5, reward.ItemRewardValue1_5);
		
		SetData (2, event_data.CurrentRoundScore, reward.RequireScore2_1,
			reward.ItemRewardID2_1, reward.ItemRewardValue2_1,
			reward.ItemRewardID2_2, reward.ItemRewardValue2_2,
			reward.ItemRewardID2_3, reward.ItemRewardValue2_3,
			reward.ItemRewardID2_4, reward.ItemRewardValue2_4,
			reward.ItemRewardID2_5, reward.ItemRewardValue2_5);

		SetData(3, event_data.CurrentRoundScore, reward.RequireScore3_1,
			reward.ItemRewardID3_1, reward.ItemRewardValue3_1,
			reward.ItemRewardID3_2, reward.ItemRewardValue3_2,
			reward.ItemRewardID3_3, reward.ItemRewardValue3_3,
			reward.ItemRewardID3_4, reward.ItemRewardValue3_4,
			reward.ItemRewardID3_5, reward.ItemRewardValue3_5);

		table.repositionNow = true;
		table.Reposition ();
		scroll.ResetPosition ();
	}

	public void Clear()
	{
		for (int i = 0; i < icons.Count; i++) 
		{
			icons [i].Dispose ();
		}
		icons.Clear ();
	}

	/// <summary>
	/// The items array alternates id and count, so (idA, 5, idB, 10) gives two icons labelled 5 and
	/// 10, and ids without static info are skipped. The header key is "event_alliance_step_reward"
	/// plus the stage index, and the condition is the localized label followed by the target score.
	/// </summary>
	void SetData(int index, long currentScore,int targetScore, params long[] items)
	{
		var header = GetHeader ();
		header.text = ScriptLocalization.Get("event_alliance_step_reward" + index, true);
		var status = GetStatus ();
		var condition = ScriptLocalization.Get ("event_alliance_step_reward", true) + " " + targetScore;
		status.SetData (targetScore, currentScore, condition);


		// i steps by 2 and reads items[i + 1], so items needs an even length.
		for (int i = 0; i < items.Length; i += 2)
		{
			var staticInfo = ConfigManager.inst.DB_Items.GetItem (items [i]);
			if (staticInfo != null)
			{
				var data = new IconData();
				data.image = staticInfo.ImagePath;
				data.contents = new string[2];
				data.contents[0] = staticInfo.LocName;
				data.contents[1] = items [i + 1].ToString ();
				data.Data = staticInfo.internalId;
				var icon = GetIcon (i);
				icon.FeedData (data);
			}
		}
	}
}
