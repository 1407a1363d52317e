/*
 * The dragon's skill slots with their emblems (the emblem compose dialog's back button returns
 * here): each slot shows the skill set in it and its emblem slot (DragonEmblemSlot), whose
 * benefits open with that skill's level; a slot the dragon's level has not opened is locked.
 * Tapping an empty emblem slot opens the inset popup for its emblem type, a full one the remove
 * popup; the screen follows the dragon's row.
 */
using DB;
using UI;

public class DragonSkillConfigDialog : DragonSkillBaseDlg
{
	public DragonSkillItemRenderer[] skills;
	public DragonEmblemSlot[] emblemSlots;

	public void OnComposeClick()
	{
		UIManager.inst.OpenDlg("DragonEmblem/DragonEmblemComposeDialog", new DragonEmblemComposeDialog.Parameter());
	}

	public void OnHelpClick()
	{
		UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter { id = HelpPopup.Parameter.Description.DragonAssignSkills });
	}

	protected override void UpdateUI()
	{
		DragonData dragon = PlayerData.inst.dragonData;
		int open = OpenSlotCount(dragon);
		for (int i = 0; i < emblemSlots.Length; i++)
		{
			ConfigDragonSkillMainInfo skill = SkillInSlot(dragon, i);
			long skillId = skill != null ? skill.internalId : 0;
			if (i < skills.Length)
			{
				NGUITools.SetActive(skills[i].gameObject, i < open);
				skills[i].SetData(skill, true, true, null, null);
			}
			int slotIndex = i;
			emblemSlots[i].SetData(i >= open, i, skillId, (type, info) => OnEmblemSlotClick(slotIndex, skillId, type, info));
		}
	}

	private void OnEmblemSlotClick(int slotIndex, long skillId, long emblemType, DragonEmblemInfo info)
	{
		if (info == null)
			UIManager.inst.OpenPopup("DragonEmblem/DragonEmblemInsetPopup", new DragonEmblemInsetPopup.Parameter { emblemType = emblemType, slotIndex = slotIndex, skillID = skillId });
		else
			UIManager.inst.OpenPopup("DragonEmblem/DragonEmblemRemovePopup", new DragonEmblemRemovePopup.Parameter { emblemInfo = info, slotIndex = slotIndex, skillID = skillId });
	}
}
