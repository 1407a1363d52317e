/*
 * Shows one skill's image, name, state and scaled benefits in a popup. The skill comes from the
 * popup parameter; if none is passed, the previous _skillInfo stays. Each benefit is the base
 * value multiplied by the smaller of the stage's max level and the knight's level. For locked
 * skills, the unlock text and table layout are applied a hundredth of a second later, after the
 * benefit content has been initialised.
 */
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

public class DragonKnightSkillInfoPopup : UI.Popup
{
	public class Parameter : UI.Popup.PopupParameter
	{
		public DragonKnightSkillInfo skillInfo;
	}

	public UITexture skillTexture;

	public UILabel skillName;

	public UILabel skillStateText;

	public EquipmentBenefits benefitContent;

	public UILabel additionDescText;

	public UITable table;

	private DragonKnightSkillInfo _skillInfo;

	/// <summary>
	/// Kept for the popup's lifetime; ResetBenefits clears it and fills in the keys of the current skill.
	/// </summary>
	private Benefits _skillBenefits = new Benefits();

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		base.OnShow(orgParam);
		Parameter parameter = orgParam as Parameter;
		if (parameter != null)
		{
			_skillInfo = parameter.skillInfo;
		}
		ShowSkillDetail();
	}

	public void OnCloseBtnPressed()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void ShowSkillDetail()
	{
		BuilderFactory.Instance.HandyBuild(skillTexture, _skillInfo.ImagePath);
		skillName.text = _skillInfo.Name;
		skillStateText.text = _skillInfo.CurrentStateDesc;
		if (benefitContent != null)
		{
			ResetBenefits();
			benefitContent.Init(_skillBenefits);
			// The short delay lets the benefit content finish initialising before the table is
			// repositioned around it.
			Utils.ExecuteInSecs(0.01f, delegate
			{
				if (_skillInfo.CurrentState == DragonKnightSkillInfo.SkillState.LOCKED)
				{
					NGUITools.SetActive(additionDescText.transform.parent.gameObject, true);
					table.repositionNow = true;
					table.Reposition();
					if (benefitContent.scrollView != null)
					{
						benefitContent.scrollView.ResetPosition();
					}
					Dictionary<string, string> unlockTextParams = new Dictionary<string, string>();
					unlockTextParams.Add("0", _skillInfo.unlockLevel.ToString());
					// Key 0 fills the unlock level placeholder in the localized text.
					additionDescText.text = global::I2.Loc.ScriptLocalization.GetWithPara("dragon_knight_skill_unlock_level_description", unlockTextParams);
					additionDescText.color = Color.red;
					if (_skillInfo.benefits != null)
					{
						// Moves the table to x 300 and keeps its y and z.
						table.transform.localPosition = new Vector3(300f, table.transform.localPosition.y, table.transform.localPosition.z);
					}
				}
			});
		}
	}

	private void ResetBenefits()
	{
		DB.DragonKnightData dragonKnightData = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0L);
		_skillBenefits.benefits.Clear();
		if (_skillInfo != null && dragonKnightData != null)
		{
			// Example: a stage max of 10 with knight level 7 gives 7, so a base of 0.02 becomes
			// 0.14; at knight level 15 the multiplier is capped at 10.
			int levelMultiplier = Mathf.Min(_skillInfo.CurrentStageMaxLevel, dragonKnightData.Level);
			List<string> benefitKeys = new List<string>(_skillInfo.benefits.benefits.Keys);
			for (int i = 0; i < benefitKeys.Count; i++)
			{
				// Removing first keeps Add from throwing on a key left over from an earlier show.
				_skillBenefits.benefits.Remove(benefitKeys[i]);
				_skillBenefits.benefits.Add(benefitKeys[i], _skillInfo.benefits.benefits[benefitKeys[i]] * levelMultiplier);
			}
		}
	}
}
