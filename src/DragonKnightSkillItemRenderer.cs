/*
 * Draws one skill tile in a stage row, shown grey while the skill is locked. Clicking it opens the
 * skill info popup for that skill.
 */
using UI;
using UnityEngine;

public class DragonKnightSkillItemRenderer : MonoBehaviour
{
	public GameObject skillItemNode;

	public UITexture skillTexture;

	public UILabel skillStateText;

	private DragonKnightSkillInfo _skillInfo;

	public void SetData(DragonKnightSkillInfo skillInfo)
	{
		_skillInfo = skillInfo;
		UpdateUI();
	}

	public void OnSkillItemClicked()
	{
		UIManager.inst.OpenPopup("DragonKnight/DragonKnightSkillInfoPopup", new DragonKnightSkillInfoPopup.Parameter
		{
			skillInfo = _skillInfo
		});
	}

	private void UpdateUI()
	{
		// A null skill leaves the tile unchanged, and clicking still opens the popup with null.
		if (_skillInfo != null)
		{
			skillStateText.text = _skillInfo.CurrentStateDesc;
			BuilderFactory.Instance.HandyBuild(skillTexture, _skillInfo.ImagePath);
			if (_skillInfo.CurrentState == DragonKnightSkillInfo.SkillState.LOCKED)
			{
				GreyUtility.Grey(skillItemNode);
			}
			else
			{
				GreyUtility.Normal(skillItemNode);
			}
		}
	}
}
