/*
 * Shows one benefit as a name and a formatted value, both looked up in the property config by
 * benefit id.
 */
using UnityEngine;

public class LordTitleBenefitSolt : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelBenefitName;

	[SerializeField]
	private UILabel _labelBenefitValue;

	private int _benefitId;

	private float _benefitValue;

	public void SetData(int benefitId, float benefitValue)
	{
		_benefitId = benefitId;
		_benefitValue = benefitValue;
		UpdateUI();
	}

	private void UpdateUI()
	{
		// When the id has no property definition, the name reads unknow and the value shows the
		// raw float text.
		PropertyDefinition propertyDefinition = ConfigManager.inst.DB_Properties[_benefitId];
		string benefitName = (propertyDefinition != null) ? propertyDefinition.Name : "unknow";
		string benefitValueText = (propertyDefinition != null) ? propertyDefinition.ConvertToDisplayString(_benefitValue, false, true) : _benefitValue.ToString();
		_labelBenefitName.text = benefitName;
		_labelBenefitValue.text = benefitValueText;
	}
}
