/*
 * Each show rebuilds the reward choices and wires each one back to the dialog, so a choice can ask
 * whether the cap is reached and can report changes. The counter and the summon button follow the
 * number picked. The cap is the item's configured value, read again on every check.
 */
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The altar summon screen, opened by ItemAltarSummonUse for the summon item being used: one
/// AltarSummonChooseItemComponent for each altar summon reward, of which the player picks as many
/// as the item's value; summoning uses the item with the picked rewards (reward_ids).
/// </summary>
public class AltarSummonDlg : UI.Dialog
{
	public class Parameter : DialogParameter
	{
		public long itemId;
	}

	private const string REWARD_PATH = "Prefab/UI/AltarSummon/AltarSummonChooseItem";

	public UIGrid grid;
	public UILabel pickedCount;
	public UIButton summonButton;

	private long itemId;
	private List<AltarSummonChooseItemComponent> _rewards = new List<AltarSummonChooseItemComponent>();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter p = orgParam as Parameter;
		itemId = p.itemId;
		// Old choices are destroyed first, so showing the screen again does not stack duplicates.
		foreach (AltarSummonChooseItemComponent reward in _rewards)
			Destroy(reward.gameObject);
		_rewards.Clear();
		GameObject prefab = AssetManager.Instance.Load(REWARD_PATH) as GameObject;
		foreach (ConfigAltarSummonRewardMainInfo info in ConfigManager.inst.DB_ConfigAltarSummonRewardMain.GetAllData())
		{
			AltarSummonChooseItemComponent reward = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<AltarSummonChooseItemComponent>();
			reward.name = info.id;
			// A choice asks this before accepting a new pick; with a cap of 3 and 3 picked, it
			// returns true.
			reward.CheckReachedMaxFunc = () => Picked().Count >= MaxPicks;
			reward.OnItemCheckChanged = UpdatePicked;
			reward.FeedData(new AltarSummonChooseItemComponentData { altarSummonRewardId = info.internalId });
			_rewards.Add(reward);
		}
		AssetManager.Instance.UnLoadAsset(REWARD_PATH);
		grid.Reposition();
		UpdatePicked();
	}

	private int MaxPicks
	{
		get
		{
			ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemId);
			// A missing item gives a cap of 0, which keeps the summon button disabled.
			return item == null ? 0 : (int)item.Value;
		}
	}

	private ArrayList Picked()
	{
		ArrayList ids = new ArrayList();
		foreach (AltarSummonChooseItemComponent reward in _rewards)
		{
			if (reward.Selected)
				ids.Add(reward.RewardItemId);
		}
		return ids;
	}

	private void UpdatePicked()
	{
		int picked = Picked().Count;
		pickedCount.text = picked + "/" + MaxPicks;
		// With a cap of 2, one pick shows "1/2" and leaves the button disabled; two picks show
		// "2/2" and enable it.
		summonButton.isEnabled = picked > 0 && picked == MaxPicks;
	}

	public void OnSummonClick()
	{
		// The screen closes only when the use succeeds; on failure it stays open with the same
		// picks.
		ItemBag.Instance.UseItem(itemId, 1, Utils.Hash("reward_ids", Picked()), (ok, data) =>
		{
			if (ok)
				UIManager.inst.CloseDlg();
		});
	}
}
