/*
 * Popup shown when the dragon reaches a new level. On show it fills the panel with the boost
 * gained over the previous level, up to three item rewards, the skills unlocked at this level and
 * any new skill slots. It then loads a dragon model, records the level as notified in the stats
 * database and claims the level-up. On close it frees the model, resumes the tutorial and calls
 * CitadelSystem. The close button first queues a fly-in animation of the same rewards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;
using I2.Loc;

public class DragonLevelUpPopup : UI.Popup
{
	/// <summary>
	/// Serialized widget references; the list capacities match the two skill entries and three
	/// reward entries that OnShow fills.
	/// </summary>
	[System.Serializable]
	protected class Panel
	{
		public UILabel level;

		public UILabel lightPower;

		public UILabel darkPower;

		public UILabel notip;

		public GameObject dragonroot;

		public List<UnlockSkillInfo> unlockSkills = new List<UnlockSkillInfo>(2);

		public List<ItemRewardInfo> items = new List<ItemRewardInfo>(3);

		public ItemRewardInfo unlockSlot;

		public Transform unlockSkillGroup;

		public UITexture headerbg;
	}

	public class Parameter : UI.Popup.PopupParameter
	{
		public int level;
	}

	[SerializeField]
	private Panel panel;

	private int curLevel;

	private DragonView _dragonView;

	public void OnCloseButtonClick()
	{
		// StartCoroutine runs the coroutine up to its first yield at once, so the rewards are
		// queued for animation before the popup closes.
		StartCoroutine(PlayCloseAnimation());
		UIManager.inst.ClosePopup(ID);
	}

	public void OnDragonSkillButtonClick()
	{
		OnCloseButtonClick();

		if (!UIManager.inst.IsDlgExist("Dragon/DragonSkillDlg"))
			UIManager.inst.OpenDlg("Dragon/DragonSkillDlg", null);
	}

	private IEnumerator PlayCloseAnimation()
	{
		// Reward config is looked up by a key built from the level, for example "dragon_level_5".
		DragonInfo dragonInfo = ConfigManager.inst.DB_ConfigDragon.GetDragonInfo("dragon_level_" + curLevel);

		if (dragonInfo != null && dragonInfo.Rewards.rewards != null)
		{
			RewardsCollectionAnimator.Instance.Clear();

			foreach (KeyValuePair<string, int> item in dragonInfo.Rewards.rewards)
			{
				long internalId = 0L;
				// Reward keys are strings and are converted to internal item IDs before the item
				// config is read.
				DB.DatabaseTools.UpdateData(item.Key, ref internalId);

				int count = item.Value;

				ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(internalId);

				ItemRewardInfo.Data data = new ItemRewardInfo.Data();
				data.count = count;
				data.icon = itemInfo.ImagePath;

				RewardsCollectionAnimator.Instance.items.Add(data);
			}
			RewardsCollectionAnimator.Instance.CollectItems(false);
		}

		yield return null;
	}

	private void CreateDragon()
	{
		// Any model left from an earlier show is disposed before a new one is built.
		ReleaseDragon();

		DragonViewData data = DragonUtils.GetDragonViewData(PlayerData.inst.dragonData);
		_dragonView = new DragonView();

		_dragonView.Mount(panel.dragonroot.transform, Vector3.zero, Quaternion.Euler(Vector3.one), Vector3.one);
		_dragonView.LoadAsync(data, true, (ret, asset) =>
		{
			// After a successful load the model is moved onto its root's layer so it renders with
			// the popup.
			if (ret)
				_dragonView.SetRendererLayer(panel.dragonroot.layer);
		});
		_dragonView.OnStateChange += OnDragonViewStateChange;
	}

	private void OnDragonViewStateChange(SpriteView.State oldState, SpriteView.State newState)
	{
		if (oldState == SpriteView.State.Initialized && newState == SpriteView.State.Loaded)
		{
		}
	}

	private void ReleaseDragon()
	{
		if (_dragonView != null)
			_dragonView.Dispose();
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);

		// The tutorial stays paused until OnClose resumes it.
		TutorialManager.Instance.Pause();

		AudioManager.Instance.PlaySound("sfx_ui_dragon_levelup", false);

		curLevel = (orgParam as Parameter).level;

		float preBoost = 0;
		// Level 1 has no previous entry, so its whole boost counts as gained.
		if (curLevel > 1)
		{
			DragonInfo preInfo = ConfigManager.inst.DB_ConfigDragon.GetDragonInfo("dragon_level_" + (curLevel - 1));
			preBoost = preInfo.level_boost;
		}

		DragonInfo dragonInfo = ConfigManager.inst.DB_ConfigDragon.GetDragonInfo("dragon_level_" + curLevel);

		panel.level.text = ScriptLocalization.Get("barracks_02_uppercase_level", true) + " " + dragonInfo.level;

		// Only the gain is shown: for example, boosts of 0.15 at this level and 0.10 at the
		// previous one give 0.05 * 100, shown as "+5%". Both power labels show the same value.
		string power = Utils.ConvertNumberToNormalString3((dragonInfo.level_boost - preBoost) * 100);
		panel.lightPower.text = "+" + power + "%";
		panel.darkPower.text = "+" + power + "%";

		if (dragonInfo.Rewards.rewards != null)
		{
			int count = 0;
			foreach (KeyValuePair<string, int> item in dragonInfo.Rewards.rewards)
			{
				long internalId = 0L;
				DB.DatabaseTools.UpdateData(item.Key, ref internalId);

				int itemcount = item.Value;

				ItemRewardInfo.Data data = new ItemRewardInfo.Data();

				ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(internalId);
				data.name = ScriptLocalization.Get(itemInfo.Loc_Name_Id, true);
				data.icon = itemInfo.ImagePath;
				data.count = itemcount;
				data.quality = itemInfo.Quality;
				data.itemId = itemInfo.internalId;
				panel.items[count].SeedData(data);
				count++;
				// At most three rewards fit the panel, and any further ones are not shown.
				if (count == 3) break;
			}
		}

		int skillSlot = 0;
		if (curLevel == 1)
		{
			skillSlot = dragonInfo.skill_slot;
		}
		else
		{
			DragonInfo preDragonInfo = ConfigManager.inst.DB_ConfigDragon.GetDragonInfo("dragon_level_" + (curLevel - 1));
			// Slot config is cumulative, so the slots gained are this level's count minus the
			// previous level's.
			skillSlot = dragonInfo.skill_slot - preDragonInfo.skill_slot;
		}

		List<ConfigDragonSkillMainInfo> skillInfos = ConfigManager.inst.DB_ConfigDragonSkillMain.DragonSkills.FindAll((d) =>
		{
			// Only the first rank of each skill whose required dragon level equals this level is
			// picked.
			return curLevel == d.req_dragon_level && 1 == d.level;
		});

		// Two skill entries are available; entries past the number of unlocked skills are hidden.
		for (int i = 0; i < 2; i++)
		{
			if (i >= skillInfos.Count)
			{
				panel.unlockSkills[i].gameObject.SetActive(false);
				continue;
			}
			UnlockSkillInfo.Data data = new UnlockSkillInfo.Data();
			ConfigDragonSkillGroupInfo info = ConfigManager.inst.DB_ConfigDragonSkillGroup.GetDragonSkillGroupInfo(skillInfos[i].group_id);
			data.name = Utils.XLAT(info.localization_name);
			data.icon = info.IconPath;
			panel.unlockSkills[i].SeedData(data);
		}
		// A nonzero slot gain shows the slot reward and hides the no-unlock tip.
		if (skillSlot != 0)
		{
			ItemRewardInfo.Data data = new ItemRewardInfo.Data();
			data.count = skillSlot;

			panel.unlockSlot.SeedData(data);

			panel.notip.gameObject.SetActive(false);
		}
		else
		{
			if (skillInfos.Count == 0)
			{
				panel.notip.gameObject.SetActive(true);
			}
			else
			{
				panel.notip.gameObject.SetActive(false);
				// Without a slot reward the skill group is moved to the slot widget's x position
				// so it fills the space left empty.
				Vector3 pos = panel.unlockSkillGroup.localPosition;
				pos.x = panel.unlockSlot.transform.localPosition.x;
				panel.unlockSkillGroup.localPosition = pos;
			}
			panel.unlockSlot.gameObject.SetActive(false);
		}

		CreateDragon();

		Hashtable ht = new Hashtable();
		ht["uid"] = PlayerData.inst.uid;
		ht["value"] = curLevel;
		ht["name"] = "last_notify_dragon_level";
		// Stores this level as the last one notified, stamped with server time in milliseconds.
		DB.DBManager.inst.DB_Stats.Update(ht, (long)(NetServerTime.inst.UpdateTime * 1000));

		PlayerData.inst.dragonController.ClaimDragonLevelup(curLevel);
		BuilderFactory.Instance.HandyBuild(panel.headerbg, "Texture/lord_level_up_banner");
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);

		ReleaseDragon();

		TutorialManager.Instance.Resume();

		// This runs after the tutorial resumes, so CitadelSystem is called each time this popup
		// closes.
		CitadelSystem.inst.OpenDragonLevelUpPopUp();
	}
}
