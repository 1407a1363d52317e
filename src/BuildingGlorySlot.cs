/*
 * One row of the prestige benefit list. Given a property id and its current and next values, it
 * fills in the property's name and both formatted values, and hides the next value and the arrow
 * when prestige is at its maximum.
 */
using UnityEngine;

public class BuildingGlorySlot : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelBenefitName;

	[SerializeField]
	private UILabel _labelCurBenefitValue;

	[SerializeField]
	private UILabel _labelNextBenefitValue;

	[SerializeField]
	private UISprite _spriteArrow;

	private long _benefitId;

	private float _curBenefitValue;

	private float _nextBenefitValue;

	private bool _isMaxGlory;

	public void SetData(long benefitId, float curBenefitValue, float nextBenefitValue, bool isMaxGlory)
	{
		this._benefitId = benefitId;
		this._curBenefitValue = curBenefitValue;
		this._nextBenefitValue = nextBenefitValue;
		this._isMaxGlory = isMaxGlory;
		this.UpdateUI();
	}

	private void UpdateUI()
	{
		PropertyDefinition propertyDefinition = ConfigManager.inst.DB_Properties[this._benefitId];
		// An id missing from the property table falls back to a fixed name and to the plain float
		// text of each value, instead of the property's own display formatting.
		string benefitName = (propertyDefinition == null) ? "unknow" : propertyDefinition.Name;
		string curValueText = (propertyDefinition == null) ? this._curBenefitValue.ToString() : propertyDefinition.ConvertToDisplayString(this._curBenefitValue, false, true);
		string nextValueText = (propertyDefinition == null) ? this._nextBenefitValue.ToString() : propertyDefinition.ConvertToDisplayString(this._nextBenefitValue, false, true);
		this._labelBenefitName.text = benefitName;
		this._labelCurBenefitValue.text = curValueText;
		this._labelNextBenefitValue.text = nextValueText;
		// At maximum prestige only the name and the current value stay visible.
		NGUITools.SetActive(this._labelNextBenefitValue.gameObject, !this._isMaxGlory);
		NGUITools.SetActive(this._spriteArrow.gameObject, !this._isMaxGlory);
	}
}
