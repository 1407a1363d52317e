using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The score rewards of the pit explore event: one row per reward with the score it needs and
/// whether it is reached or claimed. Claiming takes the lowest reached reward not yet claimed
/// ("Abyss:collectScoreReward", our reading of the call); the reply's event state is decoded.
/// </summary>
public class PitScoreRewardPopup : Popup
{
	public UILabel scoreLabel;
	public UITable table;
	public UILabel rowTemplate;
	public UIButton claimButton;

	private List<UILabel> _rows = new List<UILabel>();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		rowTemplate.gameObject.SetActive(false);
		UpdateUI();
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		Utils.DestroyRows(_rows);
	}

	AbyssCollectRewardInfo FirstClaimable()
	{
		PitActivityData data = PitExplorePayload.Instance.ActivityData;
		foreach (AbyssCollectRewardInfo reward in ConfigManager.inst.DB_AbyssCollectReward.AllCollectRewardInfo)
		{
			if (data.CurrentScore >= reward.NumReq && !data.AllClaimedScoreReward.Contains(reward.internalId))
				return reward;
		}
		return null;
	}

	void UpdateUI()
	{
		Utils.DestroyRows(_rows);
		PitActivityData data = PitExplorePayload.Instance.ActivityData;
		scoreLabel.text = Utils.FormatThousands(data.CurrentScore.ToString());
		foreach (AbyssCollectRewardInfo reward in ConfigManager.inst.DB_AbyssCollectReward.AllCollectRewardInfo)
		{
			UILabel row = Utils.DuplicateGOB(rowTemplate.gameObject, table.transform).GetComponent<UILabel>();
			row.gameObject.SetActive(true);
			string state = data.AllClaimedScoreReward.Contains(reward.internalId) ? "id_claimed" : (data.CurrentScore >= reward.NumReq ? "id_can_claim" : "id_not_reached");
			row.text = string.Format("{0} {1}", Utils.FormatThousands(reward.NumReq.ToString()), Utils.XLAT(state));
			_rows.Add(row);
		}
		claimButton.isEnabled = FirstClaimable() != null;
		table.Reposition();
	}

	public void OnClaimClick()
	{
		AbyssCollectRewardInfo reward = FirstClaimable();
		if (reward == null)
			return;
		Hashtable postData = new Hashtable();
		postData["reward_id"] = reward.internalId;
		MessageHub.inst.GetPortByAction("Abyss:collectScoreReward").SendRequest(postData, (bool ret, object data) =>
		{
			if (!ret)
				return;
			PitExplorePayload.Instance.Decode(data as Hashtable);
			UpdateUI();
		}, true);
	}

	public void OnClosePressed()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
