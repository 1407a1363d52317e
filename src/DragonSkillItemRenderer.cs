using UnityEngine;

/// <summary>
/// One dragon skill on the skill screens: its icon, name and level (or the dragon level it waits
/// for), whether it is set in a slot; an empty slot when it has no skill. A tap sets the skill or
/// takes it out of its slot through the callbacks.
/// </summary>
public class DragonSkillItemRenderer : MonoBehaviour
{
	public UITexture icon;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public GameObject equippedMark;
	public GameObject lockMark;

	private ConfigDragonSkillMainInfo _skill;
	private bool _unlocked;
	private bool _equipped;
	private OnDragonSkillEquipCallback _onEquip;
	private OnDragonSkillUnEquipCallback _onUnEquip;

	public void SetData(ConfigDragonSkillMainInfo skill, bool unlocked, bool equipped, OnDragonSkillEquipCallback onEquip, OnDragonSkillUnEquipCallback onUnEquip)
	{
		_skill = skill;
		_unlocked = unlocked;
		_equipped = equipped;
		_onEquip = onEquip;
		_onUnEquip = onUnEquip;
		ConfigDragonSkillGroupInfo group = skill != null ? ConfigManager.inst.DB_ConfigDragonSkillGroup.GetDragonSkillGroupInfo(skill.group_id) : null;
		NGUITools.SetActive(icon.gameObject, group != null);
		if (group != null)
			BuilderFactory.Instance.HandyBuild(icon, group.IconPath, null);
		nameLabel.text = group != null ? Utils.XLAT(group.localization_name) : string.Empty;
		if (skill == null)
			levelLabel.text = string.Empty;
		else if (unlocked)
			levelLabel.text = Utils.XLAT("id_lv") + " " + skill.level;
		else
			levelLabel.text = Utils.XLAT("dragon_skill_unlock_level", "0", skill.req_dragon_level.ToString());
		NGUITools.SetActive(equippedMark, equipped && skill != null);
		NGUITools.SetActive(lockMark, skill != null && !unlocked);
		UIEventListener.Get(gameObject).onClick = OnClick;
	}

	public void OnClick(GameObject go)
	{
		if (_skill == null || !_unlocked)
			return;
		if (_equipped)
		{
			if (_onUnEquip != null)
				_onUnEquip(_skill.internalId);
		}
		else if (_onEquip != null)
			_onEquip(_skill.internalId);
	}
}
