/*
 * Shows one legend skill in a tower slot. Setting a positive skillId fills the name, level,
 * benefit text and image from the skill config; zero or a negative id blanks the slot.
 */
using I2.Loc;
using System;
using UnityEngine;

public class LegendTowerSkillSlot : MonoBehaviour
{
	[Serializable]
	protected class Panel
	{
		public Texture TT_empty;

		public Transform InfoContainer;

		public UITexture skillTexture;

		public UILabel skillName;

		public UILabel skillLevel;

		public UILabel skillBenefit;
	}

	private int _skillId;

	[SerializeField]
	private Panel panel;

	public int skillId
	{
		get
		{
			return _skillId;
		}
		// Values of zero or less clear the labels, hide the info container and drop the texture,
		// but leave _skillId unchanged, so the getter still returns the last positive id.
		set
		{
			if (value > 0)
			{
				_skillId = value;
				LegendSkillInfo skillInfo = ConfigManager.inst.DB_LegendSkill.GetSkillInfo(_skillId);
				panel.skillName.text = skillInfo.Loc_Name;
				panel.skillLevel.text = ScriptLocalization.Get("id_lv", true) + skillInfo.Level;
				panel.skillBenefit.text = Utils.GetSkillValueDesc(skillInfo);
				panel.InfoContainer.gameObject.SetActive(true);
				BuilderFactory.Instance.HandyBuild(panel.skillTexture, skillInfo.Image, null, true, false, string.Empty);
			}
			else
			{
				panel.skillName.text = string.Empty;
				panel.skillLevel.text = string.Empty;
				panel.skillBenefit.text = string.Empty;
				panel.InfoContainer.gameObject.SetActive(false);
				panel.skillTexture.mainTexture = null;
			}
		}
	}
}
