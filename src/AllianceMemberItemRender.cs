/*
 * Renders one member row in a reward report with rank title, name and score, greyed out when the
 * row is excluded, plus a selection marker and a click callback. FeedData stores the data and
 * redraws the row; the two-argument overload first sets the grey-out flag. As an alliance's member
 * row (SetData) the score is the player's power, with an online and a nominate mark.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AllianceMemberItemRender : MonoBehaviour, IMemberItemRenderer
{
	private const uint BG_BRIGHT = 16777215;// 0x00FFFFFF;
	private const uint BG_GREY = 7237230;	// 0x006E6E6E;
	private const uint NAME_BIRGHT = 16768159;// 0x00FFDC9F
	/// <summary>
	/// Highest rank shown; larger titles display as R5.
	/// </summary>
	private const int MAX_TITLE = 5;
	private bool isRewardNotReady = false;// add a flag if this rendering for the report detail page
	private AllianceMemberItemData data;
	private long channelId;
	
	// Widget references
	public UISprite bg;
	public UILabel memberTitle;
	public UILabel memberName;
	public UILabel memberScore;
	public GameObject selected;
	public GameObject online;
	public GameObject nominate;
	
	// Outside delegate handler
	public Action<AllianceMemberItemRender> OnClickedHandler;

	public AllianceMemberItemData Data { get { return data; } }

	/// <summary>
	/// The bool goes straight into isRewardNotReady, so passing true greys the row whatever the
	/// member flags say. The one-argument overload keeps the flag from any earlier call.
	/// </summary>
	public void FeedData(AllianceMemberItemData data, bool isRewardReady)
	{
		isRewardNotReady = isRewardReady;
		FeedData (data);
	}
	
	public void FeedData(AllianceMemberItemData data)
	{
		this.data = data;
		
		this.UpdateUI();
	}
	
	public void SetData(DB.AllianceData allianceData, DB.UserData userData, int title)
	{
		channelId = userData.channelId;
		NGUITools.SetActive(online, false);
		FeedData(new AllianceMemberItemData { uid = userData.uid, title = title, name = userData.userName, score = userData.power });
	}

	public void SetNominate(bool nominate)
	{
		NGUITools.SetActive(this.nominate, nominate);
	}

	/// <summary>
	/// status: the push channels of the players online.
	/// </summary>
	public void UpdateOnlineStatus(List<long> status)
	{
		NGUITools.SetActive(online, status.Contains(channelId));
	}
	
	private void UpdateUI()
	{
		// Titles above 5 are capped, so 7 shows as R5; lower values, including 0, show unchanged.
		long title = data.title;
		
		if (title > MAX_TITLE) 
		{
			title = MAX_TITLE;
		}
		
		memberTitle.text = "R" + (title).ToString();
		memberName.text = data.name;
		memberScore.text = data.score.ToString ();

		GrayOutItem ();
	}

	/// <summary>
	/// The row is grey when the flag is set, or when the member was already given a reward, left
	/// the alliance or did not contribute. Otherwise it is bright, and the name gets its own
	/// colour.
	/// </summary>
	private void GrayOutItem()
	{
		if (isRewardNotReady) 
		{
			bg.color = Utils.GetColorFromHex(BG_GREY);
			memberTitle.color = Utils.GetColorFromHex(BG_GREY);
			memberName.color = Utils.GetColorFromHex(BG_GREY);
			memberScore.color = Utils.GetColorFromHex(BG_GREY);
		} 
		else if(data.hasBeenDistributed || data.hasLeftAlliace || data.hasNotContributed)
		{
			bg.color = Utils.GetColorFromHex(BG_GREY);
			memberTitle.color = Utils.GetColorFromHex(BG_GREY);
			memberName.color = Utils.GetColorFromHex(BG_GREY);
			memberScore.color = Utils.GetColorFromHex(BG_GREY);
		}
		else
		{
			bg.color = Utils.GetColorFromHex(BG_BRIGHT);
			memberTitle.color = Utils.GetColorFromHex(BG_BRIGHT);
			memberName.color = Utils.GetColorFromHex(NAME_BIRGHT);
			memberScore.color = Utils.GetColorFromHex(BG_BRIGHT);
		}
	}

	public bool Select
	{
		set
		{ 
			NGUITools.SetActive(selected, value);
		}
	}

	/// <summary>
	/// Passes this row to the listener, if one is set.
	/// </summary>
	public void OnClick()
	{
		if (null != OnClickedHandler)
			OnClickedHandler(this);
	}
}
