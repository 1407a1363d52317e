/*
 * The dragon's skills, opened from the level-up popup: the dragon's power, level and bent
 * (DragonPowerItem), its skill slots (as many as its level opens) and every skill group, at the
 * level the dragon's own level gives it or with the dragon level it waits for. Tapping a skill sets
 * it in the first empty slot, tapping a slot's skill takes it out (Dragon:setSkill); the screen
 * follows the dragon's row.
 */
using System;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class DragonSkillDlg : DragonSkillBaseDlg
{
	public UILabel nameLabel;
	public DragonPowerItem powerItem;
	public DragonSkillItemRenderer[] slots;
	public GameObject skillTemplate;
	public UIGrid skillGrid;

	private List<DragonSkillItemRenderer> _skills = new List<DragonSkillItemRenderer>();

	public override void OnHide(UIControler.UIParameter orgParam = null)
	{
		powerItem.Clear();
		ClearSkills();
		base.OnHide(orgParam);
	}

	public void OnConfigClick()
	{
		UIManager.inst.OpenDlg("Dragon/DragonSkillConfigDialog");
	}

	public void OnHelpClick()
	{
		UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter { id = HelpPopup.Parameter.Description.DragonSkill });
	}

	protected override void UpdateUI()
	{
		DragonData dragon = PlayerData.inst.dragonData;
		nameLabel.text = dragon.Name;
		powerItem.Refresh();
		int open = OpenSlotCount(dragon);
		for (int i = 0; i < slots.Length; i++)
		{
			NGUITools.SetActive(slots[i].gameObject, i < open);
			slots[i].SetData(SkillInSlot(dragon, i), true, true, null, OnSkillUnEquip);
		}
		ClearSkills();
		foreach (ConfigDragonSkillGroupInfo group in ConfigManager.inst.DB_ConfigDragonSkillGroup.GetRows())
		{
			ConfigDragonSkillMainInfo skill = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillByGroup(group.internalId, dragon.Level);
			bool unlocked = skill != null;
			if (!unlocked)
				skill = ConfigManager.inst.DB_ConfigDragonSkillMain.DragonSkills.Find((s) => s.group_id == group.internalId && s.level == 1);
			if (skill == null)
				continue;
			GameObject go = NGUITools.AddChild(skillGrid.gameObject, skillTemplate);
			go.SetActive(true);
			DragonSkillItemRenderer item = go.GetComponent<DragonSkillItemRenderer>();
			item.SetData(skill, unlocked, Array.IndexOf(dragon.SkillGroupIDList, group.internalId) >= 0, OnSkillEquip, OnSkillUnEquip);
			_skills.Add(item);
		}
		skillGrid.Reposition();
	}

	private void ClearSkills()
	{
		foreach (DragonSkillItemRenderer item in _skills)
		{
			item.gameObject.SetActive(false);
			item.transform.parent = null;
			UnityEngine.Object.Destroy(item.gameObject);
		}
		_skills.Clear();
	}

	private void OnSkillEquip(long skillId)
	{
		DragonData dragon = PlayerData.inst.dragonData;
		int open = OpenSlotCount(dragon);
		for (int i = 0; i < open; i++)
		{
			if (SkillInSlot(dragon, i) == null)
			{
				SetSkill(i, skillId);
				return;
			}
		}
		UIManager.inst.toast.Show(Utils.XLAT("toast_dragon_skill_slots_full"));
	}

	private void OnSkillUnEquip(long skillId)
	{
		ConfigDragonSkillMainInfo skill = ConfigManager.inst.DB_ConfigDragonSkillMain.GetSkillMainInfo(skillId);
		int slot = skill != null ? Array.IndexOf(PlayerData.inst.dragonData.SkillGroupIDList, skill.group_id) : -1;
		if (slot >= 0)
			SetSkill(slot, 0);
	}

	/// <summary>
	/// Slots are one-based in the request, as the emblem slots are; skill 0 empties the slot.
	/// </summary>
	private void SetSkill(int slotIndex, long skillId)
	{
		RequestManager.inst.SendRequest("Dragon:setSkill", Utils.Hash("slot_id", slotIndex + 1, "skill_id", skillId), null, true);
	}
}
